/*
 * Read-only result of a recurring credit card transaction. It holds only a reference, a backend
 * transaction id and a nullable payment result, and carries no amount or currency.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class CreditCardRecurringTransactionResponse: PelroFenResponse
	{
		private String reference;
		private String backendTxId;
		/// <summary>
		/// Null when no result was supplied.
		/// </summary>
		private int? resultPayment;

        public CreditCardRecurringTransactionResponse(String reference, String backendTxId, int? resultPayment) 
        {
			this.reference = reference;
			this.backendTxId = backendTxId;
			this.resultPayment = resultPayment;
        }

		public String Reference
        {
			get
            {
				return this.reference;
			}
		}

		public String BackendTxId
        {
			get
            {
				return this.backendTxId;
			}
		}

		public int? ResultPayment
        {
			get
            {
				return this.resultPayment;
			}
		}
	}
}
