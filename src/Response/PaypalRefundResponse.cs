/*
 * Read-only outcome of a Paypal refund: reference, referenceParent, merchantTxId, backendTxId,
 * amount, currency and resultPayment. It has the same layout as PaypalCaptureResponse. Each value
 * is kept exactly as passed to the constructor.
 */
namespace ObdeRix.PelroFen.Response
{
    public class PaypalRefundResponse : PelroFenResponse
    {
        private string reference;
        private string referenceParent;
        private string merchantTxId;
        private string backendTxId;
        /// <summary>
        /// amount and resultPayment may be null; check HasValue before arithmetic or comparison.
        /// </summary>
        private int? amount;
        private string currency;
        private int? resultPayment;

        /// <summary>
        /// Adjacent string parameters such as merchantTxId and backendTxId can be passed swapped
        /// without a compile error, so keep this order.
        /// </summary>
        public PaypalRefundResponse(string reference, string referenceParent, string merchantTxId, string backendTxId, int? amount, string currency, int? resultPayment)
        {
            this.reference = reference;
            this.referenceParent = referenceParent;
            this.merchantTxId = merchantTxId;
            this.backendTxId = backendTxId;
            this.amount = amount;
            this.currency = currency;
            this.resultPayment = resultPayment;
        }

        public string Reference
        {
            get { return reference; }
        }

        public string ReferenceParent
        {
            get { return referenceParent; }
        }

        public string MerchantTxId
        {
            get { return merchantTxId; }
        }

        public string BackendTxId
        {
            get { return backendTxId; }
        }

        public int? Amount
        {
            get { return amount; }
        }

        public string Currency
        {
            get { return currency; }
        }

        public int? ResultPayment
        {
            get { return resultPayment; }
        }

    }
}
