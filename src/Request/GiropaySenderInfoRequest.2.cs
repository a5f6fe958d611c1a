using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// giropay with expectation of payer’s BIC
    /// In addition to the BlwConnect and signature you need, the BIC (SWIFT bank identification code = 8 or 11 characters identification code) of the account from which the payment shall be triggered. This information you get via a server-to-server communication – please see the relevant chapter in the interface documentation.
    /// </summary>
    public class GiropaySenderInfoRequest : PelroFenRequest
    {
        /// <summary>
        /// Transaction ID assigned by the payment platform
        /// </summary>
        protected const string REFERENCE_REQ = "reference";

        /// <summary>
        /// Sender's account holder
        /// </summary>
        protected const string ACCOUNT_HOLDER_RES = "accountholder";

        /// <summary>
        /// IBAN of sender account
        /// </summary>
        protected const string IBAN_RES = "iban";

        /// <summary>
        /// BIC of the issuing bank institute
        /// </summary>
        protected const string BIC_RES = "bic";

        protected string reference;

        /// <summary>
        /// reference is the platform transaction ID returned by an earlier transaction or ID-check
        /// request and must not be null.
        /// </summary>
        public GiropaySenderInfoRequest(Project project, string reference)
            : base(project)
        {
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropaySenderInfoUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
        }

        /// <summary>
        /// Reads account holder, IBAN and BIC of the sender for the given reference. Any error
        /// while reading them becomes a PelroFenException.
        /// </summary>
        public Response.GiropaySenderInfoResponse execute()
        {
            Newtonsoft.Json.Linq.JObject jsonResponse = executeRequest();

            string accountholder = null;
            string iban = null;
            string bic = null;
            try
            {
                accountholder = JsonTools.getString(jsonResponse, ACCOUNT_HOLDER_RES);
                iban = JsonTools.getString(jsonResponse, IBAN_RES);
                bic = JsonTools.getString(jsonResponse, BIC_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new Response.GiropaySenderInfoResponse(accountholder, iban, bic);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GiropaySenderInfo");
            return sb.ToString();
        }
    }
}
