/*
 * Read-only holder for four strings from a credit card PKN response: the Pkn value, card number,
 * expiry month and expiry year, each set once in the constructor.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class CreditCardGetPKNResponse: PelroFenResponse
	{    
		private String pkn;
		private String cardnumber;
		/// <summary>
		/// Month and year are strings, so no numeric range check happens here; any text, null
		/// included, is stored.
		/// </summary>
		private String expiremonth;
		private String expireyear;

        public CreditCardGetPKNResponse(String pkn, String cardnumber, String expiremonth, String expireyear)
        {
			this.pkn = pkn;
			this.cardnumber = cardnumber;
			this.expiremonth = expiremonth;
			this.expireyear = expireyear;
        }

		public String Pkn
        {
			get
            {
				return this.pkn;
			}
		}

		public String Cardnumber
        {
			get
            {
				return this.cardnumber;
			}
		}

		public String Expiremonth
        {
			get
            {
				return this.expiremonth;
			}
		}

		public String Expireyear
        {
			get
            {
				return this.expireyear;
			}
		}
		
	}
}
