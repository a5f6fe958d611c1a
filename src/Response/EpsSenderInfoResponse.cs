/*
 * Read-only Eps sender details with the same three strings as the direct debit sender info:
 * account holder, iban and bic, stored once and never checked.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class EpsSenderInfoResponse: PelroFenResponse
	{
        private String accountholder;
        private String iban;
        private String bic;

        public EpsSenderInfoResponse(String accountholder, String iban, String bic)
        {
			this.accountholder = accountholder;
			this.iban = iban;
			this.bic = bic;
        }

		public String Accountholder
        {
			get
            {
				return this.accountholder;
			}
		}

		public String Iban
        {
			get
            {
				return this.iban;
			}
		}

		public String Bic
        {
			get
            {
				return this.bic;
			}
		}
	}
}
