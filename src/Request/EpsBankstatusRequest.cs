/*
 * Queries the status of a bank identified by its BIC. The constructor requires the BIC, and
 * addParameters sends it as the only entry. execute reads the BIC, the bank name and the integer
 * eps field from the JSON reply into an EpsBankstatusResponse.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class EpsBankstatusRequest : PelroFenRequest
    {
        protected const string BIC_REQ = "bic";
        protected const string BIC_RES = "bic";
        protected const string BANKNAME_RES = "bankname";
        protected const string EPS_RES = "eps";

        protected string bic;

        public EpsBankstatusRequest(Project project, string bic) : base(project)
        {
            if (bic == null)
            {
                throw new Exception("'bic' is a mandatory field");
            }
            this.bic = bic;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getEpsBankstatusUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = BIC_REQ, Value = bic });
        }

        /// <summary>
        /// The locals start at null, but any exception while reading them is rethrown as
        /// PelroFenException, so a partly read response is never returned.
        /// </summary>
        public ObdeRix.PelroFen.Response.EpsBankstatusResponse execute()
        {
            JObject response = this.executeRequest();
            string bic = null, bankname = null;
            int? eps = null;
            try
            {
                bic = JsonTools.getString(response, BIC_RES);
                bankname = JsonTools.getString(response, BANKNAME_RES);
                eps = JsonTools.getInt(response, EPS_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.EpsBankstatusResponse(bic, bankname, eps);
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("EpsBankstatus");
            return result.ToString();
        }
    }
}
