/*
 * Immutable sender details: accountholder, iban and bic. The constructor stores them without
 * checks and takes iban before bic; any of them may be null.
 */
namespace ObdeRix.PelroFen.Response
{
    public class GiropaySenderInfoResponse : PelroFenResponse
    {
        private string accountholder;
        private string iban;
        private string bic;

        public GiropaySenderInfoResponse(string accountholder, string iban, string bic)
        {
            this.accountholder = accountholder;
            this.iban = iban;
            this.bic = bic;
        }

        public string Accountholder
        {
            get { return accountholder; }
        }

        public string Iban
        {
            get { return iban; }
        }

        public string Bic
        {
            get { return bic; }
        }
    }
}
