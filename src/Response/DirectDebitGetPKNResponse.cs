/*
 * Read-only holder for five strings from a direct debit PKN response: the Pkn value, holder, bank
 * code, bank account and iban, each set once in the constructor.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class DirectDebitGetPKNResponse: PelroFenResponse
	{
		private String pkn;
		private String holder;
		/// <summary>
		/// Bank code, bank account and iban are independent strings; nothing checks that they agree
		/// or that any of them is non-null.
		/// </summary>
		private String bankcode;
		private String bankaccount;
		private String iban;

        public DirectDebitGetPKNResponse(String pkn, String holder, String bankcode, String bankaccount, String iban)
        {
			this.pkn = pkn;
			this.holder = holder;
			this.bankcode = bankcode;
			this.bankaccount = bankaccount;
			this.iban = iban;
        }

		public String Pkn
        {
			get
            {
				return this.pkn;
			}
		}

		public String Holder
        {
			get
            {
				return this.holder;
			}
		}

		public String Bankcode
        {
			get
            {
				return this.bankcode;
			}
		}

		public String Bankaccount
        {
			get
            {
				return this.bankaccount;
			}
		}

		public String Iban
        {
			get
            {
				return this.iban;
			}
		}
	}
}
