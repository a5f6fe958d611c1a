/*
 * Read-only outcome of a Paypal capture: reference, referenceParent, merchantTxId, backendTxId,
 * amount, currency and resultPayment. It has the same layout as PaypalRefundResponse. All seven
 * values are stored unchecked by the constructor.
 */
namespace ObdeRix.PelroFen.Response
{
    public class PaypalCaptureResponse : PelroFenResponse
    {
        private string reference;
        private string referenceParent;
        private string merchantTxId;
        private string backendTxId;
        /// <summary>
        /// amount and resultPayment are int?, so either may be null; test HasValue before treating
        /// it as a number.
        /// </summary>
        private int? amount;
        private string currency;
        private int? resultPayment;

        /// <summary>
        /// Five of the seven parameters are strings; swapping reference and referenceParent, for
        /// instance, compiles without error.
        /// </summary>
        public PaypalCaptureResponse(string reference, string referenceParent, string merchantTxId, string backendTxId, int? amount, string currency, int? resultPayment)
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
