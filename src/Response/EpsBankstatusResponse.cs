/*
 * Immutable status record with bic, bankname and eps, stored exactly as passed to the constructor.
 * eps is an int?, so it can be null.
 */
namespace ObdeRix.PelroFen.Response
{
    public class EpsBankstatusResponse : PelroFenResponse
    {
        private string bic;
        private string bankname;
        private int? eps;

        public EpsBankstatusResponse(string bic, string bankname, int? eps)
        {
            this.bic = bic;
            this.bankname = bankname;
            this.eps = eps;
        }

        public string Bic
        {
            get { return bic; }
        }

        public string Bankname
        {
            get { return bankname; }
        }

        public int? Eps
        {
            get { return eps; }
        }
    }
}
