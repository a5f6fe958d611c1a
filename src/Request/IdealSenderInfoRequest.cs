/*
 * Looks up sender details for an earlier iDEAL payment. It sends only the reference and reads
 * accountholder, iban and bic from the reply into an IdealSenderInfoResponse. The reference must
 * be non-null at construction. The endpoint comes from getIdealSenderInfoUrl on the merchant's URL
 * provider.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Returns a <code>request</code> for the iDEAL payment info request.
    /// </summary>
    public class IdealSenderInfoRequest : PelroFenRequest
    {
        protected const string REFERENCE_REQ = "reference";

        /// <summary>
        /// The reply key is all lowercase "accountholder", while the local variable in execute is
        /// spelled accountHolder.
        /// </summary>
        protected const string ACCOUNT_HOLDER_RES = "accountholder";
        protected const string IBAN_RES = "iban";
        protected const string BIC_RES = "bic";

        protected string reference;

        /// <summary>
        /// The only check is for null, which throws "'reference' is a mandatory field".
        /// </summary>
        public IdealSenderInfoRequest(Project project,
                                       string reference) : base(project)
        {
            if (reference == null)
            {
                throw new Exception("'" + REFERENCE_REQ + "' is a mandatory field");
            }
            this.reference = reference;
        }

        override protected string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getIdealSenderInfoUrl();
        }

        /// <summary>
        /// The request always carries exactly this one entry.
        /// </summary>
        override protected void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry()
            {
                Key = REFERENCE_REQ,
                Value = reference
            });
        }

        public ObdeRix.PelroFen.Response.IdealSenderInfoResponse execute()
        {
            JObject output = this.executeRequest();
            string accountHolder = default(string);
            string iban = default(string);
            string bic = default(string);
            try
            {
                // All three values are read with getString and passed to the response in the order
                // holder, IBAN, BIC.
                accountHolder = JsonTools.getString(output, ACCOUNT_HOLDER_RES);
                iban = JsonTools.getString(output, IBAN_RES);
                bic = JsonTools.getString(output, BIC_RES);
            }
            catch (Exception e)
            {
                // Problems reading the reply surface as PelroFenException with the cause attached.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.IdealSenderInfoResponse(
                    accountHolder,
                    iban,
                    bic);
        }

        /// <summary>
        /// Returns only the fixed label "IdealSenderInfo".
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            output.Append("IdealSenderInfo");
            return output.ToString();
        }
    }
}
