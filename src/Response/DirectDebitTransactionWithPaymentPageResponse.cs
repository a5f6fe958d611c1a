/*
 * Immutable holder for the reference, mandateReference and redirect values of a direct debit that
 * goes through a payment page. The constructor stores its arguments as given, nulls included, and
 * only getters follow.
 */
namespace ObdeRix.PelroFen.Response
{
    public class DirectDebitTransactionWithPaymentPageResponse : PelroFenResponse
    {
        private string reference;
        private string mandateReference;
        private string redirect;

        public DirectDebitTransactionWithPaymentPageResponse(string reference, string mandateReference, string redirect)
        {
            this.reference = reference;
            this.mandateReference = mandateReference;
            this.redirect = redirect;
        }

        public string Reference
        {
            get { return reference; }
        }

        public string MandateReference
        {
            get { return mandateReference; }
        }

        public string Redirect
        {
            get { return redirect; }
        }
    }
}
