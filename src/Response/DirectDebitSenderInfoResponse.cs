/*
 * Read-only sender details of a direct debit: account holder, iban and bic, all strings stored
 * unchanged by the constructor with no format checks.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class DirectDebitSenderInfoResponse: PelroFenResponse
	{
        private String accountholder;
        private String iban;
        private String bic;

        public DirectDebitSenderInfoResponse(String accountholder, String iban, String bic)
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
