/*
 * Holds the reference and redirect strings of a Maestro transaction reply. Both are fixed by the
 * constructor, nulls included, and have getters only.
 */
namespace ObdeRix.PelroFen.Response
{
    public class MaestroTransactionResponse : PelroFenResponse
    {
        private string reference;
        private string redirect;

        public MaestroTransactionResponse(string reference, string redirect)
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
