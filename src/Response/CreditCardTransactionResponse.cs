/*
 * Read-only reference and redirect strings of a credit card transaction response, set once in the
 * constructor; it has the same shape as the Blue Code transaction response.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class CreditCardTransactionResponse: PelroFenResponse
    {
        private String reference;
        private String redirect;

        public CreditCardTransactionResponse(String reference, String redirect) 
        {
            this.reference = reference;
            this.redirect = redirect;
        }

        public String Reference
        {
            get
            {
                return this.reference;
            }
        }

        public String Redirect
        {
            get
            {
                return this.redirect;
            }
        }
    }
}
