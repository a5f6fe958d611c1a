using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Request;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    /**
     * Through this request, the PKN to a "pseudo" credit card number, the expiry date of the credit card and the card number itself can be queried
     */
    public class CreditCardGetPKNRequest : PelroFenRequest
    {        
        /// <summary>
        /// This lookup sends only the reference. The reply must carry all four card fields listed
        /// below.
        /// </summary>
        protected const String REFERENCE_REQ = "reference";        
        protected const String PKN_RES = "pkn";
        protected const String CARD_NUMBER_RES = "cardnumber";
        protected const String EXPIRE_MONTH_RES = "expiremonth";
        protected const String EXPIRE_YEAR_RES = "expireyear";

        protected String reference;
        
        /**
         * @param project    The project to be processed
         * @param reference A unique transaction identification supplied by the HPC Backend
         */
        public CreditCardGetPKNRequest(Project project, String reference) : base(project)
        {
            // A null reference is rejected before any request is built.
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        /// <seealso cref="ObdeRix.PelroFen.Request.PelroFenRequest.getRequestUrl"/>
        protected override String getRequestUrl()
        {
            // The endpoint comes from the merchant's URL provider.
            return getProject().getMerchant().getPelroFenUrlProvider().getCreditCardGetPKNUrl();
        }

        /// <seealso cref="ObdeRix.PelroFen.Request.PelroFenRequest.addParameters"/>
        protected override void addParameters(List<RequestEntry> parameters)
        {            
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
        }

        /**
         * Executes the request
         * @return The response of the request
         * @throws PelroFenException Thrown in case of an error
         */
        public ObdeRix.PelroFen.Response.CreditCardGetPKNResponse execute()
        {
            // The expiry month and year are kept as strings exactly as the service returns them.
            // They are not parsed into numbers.
            JObject responseJSON = executeRequest();
            String pkn = null;
            String cardnumber = null;
            String expiremonth = null;
            String expireyear = null;
            try
            {
                // Unlike the transaction replies, these fields are read with getMandString, so
                // this reply is treated as requiring every value.
                pkn = JsonTools.getMandString(responseJSON, PKN_RES);
                cardnumber = JsonTools.getMandString(responseJSON, CARD_NUMBER_RES);
                expiremonth = JsonTools.getMandString(responseJSON, EXPIRE_MONTH_RES);
                expireyear = JsonTools.getMandString(responseJSON, EXPIRE_YEAR_RES);
            }
            catch (Exception e)
            {
                // Any failure while reading the four fields becomes a PelroFenException.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.CreditCardGetPKNResponse(pkn, cardnumber, expiremonth, expireyear);
        }

        /// <seealso cref="System.Object.ToString"/>
        public override string ToString()
        {
            StringBuilder res = new StringBuilder();
            res.Append("CreditCardGetPKN");
            return res.ToString();
        }
    }
}
