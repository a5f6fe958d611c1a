/*
 * Holds the reference and redirect strings of a Blue Code transaction response; both are set once
 * in the constructor, only readable afterwards, and stored as given, null included.
 */
using System;

namespace ObdeRix.PelroFen.Response
{
    public class BlueCodeTransactionResponse: PelroFenResponse
    {
        private String reference;
        private String redirect;

        public BlueCodeTransactionResponse(String reference, String redirect) 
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
