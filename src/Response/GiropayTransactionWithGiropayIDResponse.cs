/*
 * Same shape as the plain Giropay transaction reply: a reference and a redirect string, stored
 * unchecked by the constructor and exposed read-only.
 */
namespace ObdeRix.PelroFen.Response
{
    public class GiropayTransactionWithGiropayIDResponse: PelroFenResponse
    {
        private string reference;
        private string redirect;

        public GiropayTransactionWithGiropayIDResponse(string reference, string redirect)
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
