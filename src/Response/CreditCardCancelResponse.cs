/*
 * Read-only record of a credit card cancel result with the same seven values as the Blue Code
 * refund response: five strings and two nullable ints, stored by the constructor and returned by
 * getter-only properties.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class CreditCardCancelResponse: PelroFenResponse
    {
        private String reference;
        /// <summary>
        /// Held alongside reference; both are plain strings and may be null.
        /// </summary>
        private String referenceParent;
        private String merchantTxId;
        private String backendTxId;
        /// <summary>
        /// int? rather than int, so null marks an absent amount and stays distinct from 0.
        /// </summary>
        private int? amount;
        private String currency;
        private int? resultPayment;        

        /// <summary>
        /// No validation; every argument is stored exactly as passed.
        /// </summary>
        public CreditCardCancelResponse(String reference, String referenceParent, String merchantTxId, String backendTxId, int? amount, String currency, int? resultPayment) 
        {
			this.reference = reference;
			this.referenceParent = referenceParent;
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

		public String ReferenceParent
        {
			get
            {
				return this.referenceParent;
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
