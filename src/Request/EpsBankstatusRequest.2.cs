/*
 * Queries the EPS status of one bank by its BIC and returns the BIC, bank name and eps value from
 * the answer as an EpsBankstatusResponse. The constructor rejects a null BIC, addParameters sends
 * it as the only field, and execute reads the three values from the returned JObject.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

/*
 * EPS bank status request.
 */

namespace ObdeRix.PelroFen.Request
{
    public class EpsBankstatusRequest : PelroFenRequest
    {
        protected const string BIC_REQ = "bic";
        
        protected const string BIC_RES = "bic";
        protected const string BANKNAME_RES = "bankname";
        protected const string EPS_RES = "eps";

        protected string bic;

        /// <summary>
        /// Only null is rejected; an empty BIC passes and is sent as is.
        /// </summary>
        public EpsBankstatusRequest(Project project, string bic) :
            base(project)
        {
            if (bic == null) {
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
            parameters.Add(new RequestEntry { Key = BIC_REQ, Value = this.bic });
        }

        public EpsBankstatusResponse execute()
        {
            JObject response = executeRequest();

            string bic = null, bankname = null;
            // eps is the only numeric result and is kept as int?; the strings start as null.
            int? eps = null;

            try {
                bic = JsonTools.getString(response, BIC_RES);
                bankname = JsonTools.getString(response, BANKNAME_RES);
                eps = JsonTools.getInt(response, EPS_RES);
            } catch (Exception e) {
                // Parse errors are wrapped as PelroFenException, the same way every other
                // request in this library handles them.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // The argument order bic, bankname, eps must match the response constructor.
            return new EpsBankstatusResponse(bic, bankname, eps);
        }

        /// <summary>
        /// Returns only the fixed request name.
        /// </summary>
        public override String ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append("EpsBankstatus");
            return sb.ToString();
        }
    }
}
