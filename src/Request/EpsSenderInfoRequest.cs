/*
 * Looks up the account details of the sender of an earlier transaction, given its reference. The
 * reference is required and is sent as the only parameter. execute reads the account holder, IBAN
 * and BIC from the JSON reply and wraps them in an EpsSenderInfoResponse.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class EpsSenderInfoRequest : PelroFenRequest
    {
        protected const string REFERENCE_REQ = "reference";
        protected const string ACCOUNT_HOLDER_RES = "accountholder";
        protected const string IBAN_RES = "iban";
        protected const string BIC_RES = "bic";

        protected string reference;

        public EpsSenderInfoRequest(Project project, string reference) : base(project)
        {
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getEpsSenderInfoUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
        }

        /// <summary>
        /// A failure while reading any of the three fields is rethrown as PelroFenException
        /// with the cause kept as the inner exception; errors from executeRequest itself are not
        /// wrapped here.
        /// </summary>
        public ObdeRix.PelroFen.Response.EpsSenderInfoResponse execute()
        {
            JObject response = this.executeRequest();
            string accountholder = null, iban = null, bic = null;
            try
            {
                accountholder = JsonTools.getString(response, ACCOUNT_HOLDER_RES);
                iban = JsonTools.getString(response, IBAN_RES);
                bic = JsonTools.getString(response, BIC_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.EpsSenderInfoResponse(accountholder, iban, bic);
        }

        /// <summary>
        /// Returns only the fixed request name, with no field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("EpsSenderInfo");
            return result.ToString();
        }
    }
}
