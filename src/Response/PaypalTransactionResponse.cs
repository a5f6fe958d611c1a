/*
 * Holds the reference and redirect strings of a Paypal transaction reply. They are stored
 * unchecked by the constructor and exposed read-only.
 */
namespace ObdeRix.PelroFen.Response
{
    public class PaypalTransactionResponse: PelroFenResponse
    {
        private string reference;
        private string redirect;

        public PaypalTransactionResponse(string reference, string redirect)
        {
            this.reference = reference;
            this.redirect = redirect;
        }

        public string Reference
        {
            get { return reference; }
        }

        public string Redirect
        {
            get { return redirect; }
        }
    }
}
