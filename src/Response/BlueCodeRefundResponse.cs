/*
 * Immutable result of a Blue Code refund: the constructor copies seven values into private fields,
 * and getter-only properties hand them back unchanged. Nothing is checked or converted, so nulls
 * and any string pass straight through.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class BlueCodeRefundResponse: PelroFenResponse
    {
        private String reference;
        private String referenceParent;
        private String merchantTxId;
        private String backendTxId;
        /// <summary>
        /// Nullable, so a missing amount stays null rather than reading as 0.
        /// </summary>
        private int? amount;
        private String currency;
        /// <summary>
        /// Also nullable; callers must check HasValue before treating it as a number.
        /// </summary>
        private int? resultPayment;

        /// <summary>
        /// Argument order matches the field order, and swapping two string arguments still compiles
        /// without complaint, so call sites must keep reference and referenceParent in this order.
        /// </summary>
        public BlueCodeRefundResponse(String reference, String referenceParent, String merchantTxId, String backendTxId, int? amount, String currency, int? resultPayment)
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
