/*
 * Asks for the sender account details of an EPS transaction identified by its reference. The one
 * required parameter is added after merchantId and projectId. execute reads account holder, IBAN
 * and BIC from the verified reply, and each of them may come back null.
 */
using System;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Request
{
    public class EpsSenderInfoRequest : PelroFenRequest
    {
        /// <summary>
        /// mandatory field
        /// </summary>
        protected const String REFERENCE_REQ = "reference";

        protected const String ACCOUNT_HOLDER_RES = "accountholder";
        protected const String IBAN_RES = "iban";
        protected const String BIC_RES = "bic";
        protected String reference;

        /// <summary>
        /// parameters requires no optional fields.
        /// </summary>
        /// <param name="project"> </param>
        /// <param name="reference">
        ///         : EPS transaction gateway transaction id </param>
        public EpsSenderInfoRequest(Project project, String reference)
            : base(project)
        {
            // Null is rejected here, while an empty string is accepted and sent as is.
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getEpsSenderInfoUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            // The hash seed becomes merchantId, projectId and reference concatenated, e.g. "1000",
            // "20" and "R1" give "100020R1".
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = this.reference });
        }

        /// <exception cref="PelroFenException"></exception>
        /// <exception cref="PelroFenProtocolException"></exception>
        public EpsSenderInfoResponse execute()
        {
            JObject response = executeRequest();
            String accountHolder = null;
            String iban = null;
            String bic = null;
            try
            {
                // getString also accepts a JSON integer and returns its digits, so a numeric field
                // still parses. Arrays, objects and booleans throw and are wrapped below.
                accountHolder = JsonTools.getString(response, ACCOUNT_HOLDER_RES);
                iban = JsonTools.getString(response, IBAN_RES);
                bic = JsonTools.getString(response, BIC_RES);
            }
            catch (Exception ex)
            {
                throw new PelroFenException("Error parsing HTTP response", ex);
            }
            return new EpsSenderInfoResponse(accountHolder, iban, bic);
        }

        /// <summary>
        /// to string method.
        /// </summary>
        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("EpsSenderInfo");
            return result.ToString();
        }
    }
}
