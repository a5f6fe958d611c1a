/*
 * Read-only record of a bank's status with bankcode, bic, bankname, giropay and giropayid. All are
 * set by the constructor and never changed afterwards.
 */
namespace ObdeRix.PelroFen.Response
{
    public class GiropayBankstatusResponse : PelroFenResponse
    {
        /// <summary>
        /// bankcode, giropay and giropayid are int?, so each may be null and needs a HasValue check
        /// before it is used as a number.
        /// </summary>
        private int? bankcode;
        private string bic;
        private string bankname;
        private int? giropay;
        private int? giropayid;

        public GiropayBankstatusResponse(int? bankcode, string bic, string bankname, int? giropay, int? giropayid)
        {
            this.bankcode = bankcode;
            this.bic = bic;
            this.bankname = bankname;
            this.giropay = giropay;
            this.giropayid = giropayid;
        }

        public int? Bankcode
        {
            get { return bankcode; }
        }

        public string Bic
        {
            get { return bic; }
        }

        public string Bankname
        {
            get { return bankname; }
        }

        public int? Giropay
        {
            get { return giropay; }
        }

        public int? Giropayid
        {
            get { return giropayid; }
        }
    }
}
