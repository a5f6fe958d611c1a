/*
 * Holds the reference and redirect strings of a Paydirekt transaction reply. The constructor sets
 * them once without checks, and only getters follow.
 */
namespace ObdeRix.PelroFen.Response
{
    public class PaydirektTransactionResponse : PelroFenResponse
    {
        private string reference;
        private string redirect;

        public PaydirektTransactionResponse(string reference, string redirect)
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
