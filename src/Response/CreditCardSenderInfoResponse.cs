/*
 * Read-only holder for card sender details: account holder, pan, expiry date and brand, all
 * strings stored unchanged by the constructor.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class CreditCardSenderInfoResponse: PelroFenResponse
	{
        private String accountholder;
        private String pan;
        /// <summary>
        /// A single string here, unlike the separate month and year of the PKN response; its format
        /// is not checked.
        /// </summary>
        private String expdate;
        private String brand;

        public CreditCardSenderInfoResponse(String accountholder, String pan, String expdate, String brand)
        {
			this.accountholder = accountholder;
			this.pan = pan;
			this.expdate = expdate;
			this.brand = brand;
        }

		public String Accountholder
        {
			get
            {
				return this.accountholder;
			}
		}

		public String Pan
        {
			get
            {
				return this.pan;
			}
		}

		public String Expdate
        {
			get
            {
				return this.expdate;
			}
		}

		public String Brand
        {
			get
            {
				return this.brand;
			}
		}
	}
}
