/*
 * Read-only holder for a direct debit transaction reply: reference, backendTxId, mandateReference
 * and resultPayment. The values are set once by the constructor, which accepts nulls without
 * checks, and there are no setters.
 */
namespace ObdeRix.PelroFen.Response
{
    public class DirectDebitTransactionResponse: PelroFenResponse
    {
        private string reference;
        private string backendTxId;
        private string mandateReference;
        /// <summary>
        /// Nullable, so readers must check for a missing value before using it as a number.
        /// </summary>
        private int? resultPayment;

        public DirectDebitTransactionResponse(string reference, string backendTxId, string mandateReference, int? resultPayment)
        {
            this.reference = reference;
            this.backendTxId = backendTxId;
            this.mandateReference = mandateReference;
            this.resultPayment = resultPayment;
        }

        public string Reference
        {
            get { return reference; }
        }

        public string BackendTxId
        {
            get { return backendTxId; }
        }

        public string MandateReference
        {
            get { return mandateReference; }
        }

        public int? ResultPayment
        {
            get { return resultPayment; }
        }
    }
}
