/*
 * Asks the gateway for the sender account behind a giropay payment, identified by that payment's
 * reference, and returns the account holder, IBAN and BIC. The constructor requires a non-null
 * reference. addParameters sends the reference as the only entry. execute reads the three reply
 * fields into a GiropaySenderInfoResponse.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
	public class GiropaySenderInfoRequest : PelroFenRequest
	{
        /**
         * reference of the giropay transaction
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string REFERENCE_REQ = "reference";

        /// <summary>
        /// The account holder key is all lower case, unlike the camel-case keys used elsewhere.
        /// Changing its case would make the read miss the field.
        /// </summary>
        protected const string ACCOUNT_HOLDER_RES = "accountholder";
        protected const string IBAN_RES = "iban";
        protected const string BIC_RES = "bic";


        protected String reference;


        /**
         * construct new giropay sender info request object
         * 
         * @param project the project related to this request
         * @param reference
         */
        public GiropaySenderInfoRequest(Project project, String reference) : base(project)
		{
            // Only null is rejected. An empty reference is passed through to the server unchanged.
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        override protected String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropaySenderInfoUrl();
        }

        override protected void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry() { Key = REFERENCE_REQ, Value = reference });
        }

        /**
         * execute the request and parse response into giropay sender info response object
         * 
         * @return giropay sender info response object
         * 
         * @throws PelroFenException
         */
        public GiropaySenderInfoResponse execute()
        {
            JObject jsonObj = executeRequest();
            string accountholder = null;
            string iban = null;
            string bic = null;
            // A failure while reading any of the three fields is rethrown as a
            // PelroFenException, with the cause kept as the inner exception.
            try
            {
                accountholder = JsonTools.getString(jsonObj, ACCOUNT_HOLDER_RES);
                iban = JsonTools.getString(jsonObj, IBAN_RES);
                bic = JsonTools.getString(jsonObj, BIC_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new GiropaySenderInfoResponse(accountholder, iban, bic);
        }


        /// <summary>
        /// Fixed label only; the reference is not included.
        /// </summary>
        override public String ToString()
        {
            StringBuilder retval = new StringBuilder();
            retval.Append("GiropaySenderInfo");
            return retval.ToString();
        }

    }
}
