/*
 * Read-only outcome of a Maestro capture: reference, merchantTxId, backendTxId, amount, currency
 * and resultPayment. The constructor takes them in that order and stores them unchecked, and there
 * are no setters.
 */
namespace ObdeRix.PelroFen.Response
{
    public class MaestroCaptureResponse : PelroFenResponse
    {
        private string reference;
        private string merchantTxId;
        private string backendTxId;
        /// <summary>
        /// Nullable, like resultPayment below; check HasValue before treating either as a number.
        /// </summary>
        private int? amount;
        private string currency;
        private int? resultPayment;

        /// <summary>
        /// Same parameter list as MaestroRefundResponse. Adjacent string parameters such as
        /// merchantTxId and backendTxId can be swapped without a compile error.
        /// </summary>
        public MaestroCaptureResponse(string reference, string merchantTxId, string backendTxId, int? amount, string currency, int? resultPayment)
        {
            this.reference = reference;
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
