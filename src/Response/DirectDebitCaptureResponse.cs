/*
 * Read-only result of a direct debit capture: five values, stored once by the constructor. It
 * lacks the merchant transaction id that the credit card capture response has.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class DirectDebitCaptureResponse: PelroFenResponse
	{
        private String reference;
        private String backendTxId;
        /// <summary>
        /// Nullable, so a missing amount stays null instead of becoming 0.
        /// </summary>
        private int? amount;
        private String currency;
        private int? resultPayment;

        /// <summary>
        /// No validation; values are kept exactly as given.
        /// </summary>
        public DirectDebitCaptureResponse(String reference, String backendTxId, int? amount, String currency, int? resultPayment)
        {
			this.reference = reference;
			this.backendTxId = backendTxId;
			this.amount = amount;
			this.currency = currency;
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

		public int? Amount
        {
			get
            {
				return this.amount;
			}
		}

		public String Currency
        {
			get
            {
				return this.currency;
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
