/*
 * Fetches the account holder, PAN, expiry date and brand for a transaction reference from the
 * service. The constructor stores a non-null reference. The two protected overrides give the base
 * request class its endpoint and its single "reference" parameter. execute runs the inherited
 * executeRequest and reads the four fields from the returned JSON into a
 * CreditCardSenderInfoResponse, using JsonTools.getString rather than the getMandString used by
 * the PKN requests here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Request;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    public class CreditCardSenderInfoRequest : PelroFenRequest
    {        
        protected const String REFERENCE_REQ = "reference";
        /// <summary>
        /// These keys are looked up in the response JSON; the request itself sends only
        /// REFERENCE_REQ.
        /// </summary>
        protected const String ACCOUNT_HOLDER_RES = "accountholder";
        protected const String PAN_RES = "pan";
        protected const String EXP_DATE_RES = "expdate";
        protected const String BRAND_RES = "brand";

        protected String reference;
        
        /**
         * @param project    The project to be processed
         * @param reference A unique transaction identification supplied by the HPC Backend
         */
        public CreditCardSenderInfoRequest(Project project, String reference) : base(project)
        {
            // Only null is rejected; an empty string passes and is sent as is.
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        /// <seealso cref="ObdeRix.PelroFen.Request.PelroFenRequest.getRequestUrl"/>
        protected override String getRequestUrl()
        {
            // The endpoint is resolved on each call through the project, its merchant and the
            // merchant's URL provider.
            return getProject().getMerchant().getPelroFenUrlProvider().getCreditCardSenderInfoUrl();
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
        public ObdeRix.PelroFen.Response.CreditCardSenderInfoResponse execute()
        {
            JObject responseJSON = executeRequest();
            String accountHolder = null;
            String pan = null;
            String expDate = null;
            String brand = null;
            // An exception of any type while reading the fields is wrapped, with the original kept
            // as the inner exception.
            try
            {
                accountHolder = JsonTools.getString(responseJSON, ACCOUNT_HOLDER_RES);
                pan = JsonTools.getString(responseJSON, PAN_RES);
                expDate = JsonTools.getString(responseJSON, EXP_DATE_RES);
                brand = JsonTools.getString(responseJSON, BRAND_RES);
            }
            catch (Exception e)
            {
                // Reply parsing errors are rethrown as PelroFenException.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            // The argument order must match the response constructor: holder, PAN, expiry date,
            // brand.
            return new ObdeRix.PelroFen.Response.CreditCardSenderInfoResponse(accountHolder, pan, expDate, brand);
        }

        /// <seealso cref="System.Object.ToString"/>
        public override string ToString()
        {
            // The label does not include the reference value.
            StringBuilder res = new StringBuilder();
            res.Append("CreditCardSenderInfo");
            return res.ToString();
        }
    }
}
