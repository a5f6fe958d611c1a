/*
 * Read-only result of a credit card refund. It carries the same six values, in the same
 * constructor order, as the capture response, all set once and exposed by getter-only properties.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class CreditCardRefundResponse: PelroFenResponse
    {
        private String reference;
        private String merchantTxId;
        private String backendTxId;
        /// <summary>
        /// Nullable: null means no amount was given, which is distinct from 0.
        /// </summary>
        private int? amount;
        private String currency;
        private int? resultPayment;

        /// <summary>
        /// No checks or conversion; callers get back exactly what was passed in, nulls included.
        /// </summary>
        public CreditCardRefundResponse(String reference, String merchantTxId, String backendTxId, int? amount, String currency, int? resultPayment) 
        {
			this.reference = reference;
			this.merchantTxId = merchantTxId;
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

		public String MerchantTxId
        {
			get
            {
				return this.merchantTxId;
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
