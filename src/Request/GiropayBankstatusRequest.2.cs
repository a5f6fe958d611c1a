/*
 * Looks up the giropay status of one bank by BIC. It returns the bank code, BIC, bank name and two
 * numeric flags from the verified reply. The numeric fields are nullable and accept either JSON
 * integers or numeric strings.
 */
using System;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Request
{
    public class GiropayBankstatusRequest : PelroFenRequest
    {
        protected const String BIC_REQ = "bic";

        protected const String BANKCODE_RES = "bankcode";
        protected const String BIC_RES = "bic";
        protected const String BANKNAME_RES = "bankname";
        protected const String GIROPAY_RES = "giropay";
        protected const String GIROPAYID_RES = "giropayid";
        protected String bic;

        public GiropayBankstatusRequest(Project project, String bic)
            : base(project)
        {
            // A null BIC throws before any request is built; any other value is sent unchanged.
            if (bic == null)
            {
                throw new Exception("'bic' is a mandatory field");
            }
            this.bic = bic;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropayBankstatusUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            // With merchantId 1000 and projectId 20, a BIC "X" makes the hash seed "100020X".
            parameters.Add(new RequestEntry { Key = BIC_REQ, Value = this.bic });
        }

        /// <exception cref="PelroFenException"></exception>
        /// <exception cref="PelroFenProtocolException"></exception>
        public GiropayBankstatusResponse execute()
        {
            JObject response = executeRequest();
            int? bankcode = null;
            String bic = null;
            String bankname = null;
            int? giropay = null;
            int? giropayid = null;
            try
            {
                // bankcode may come as 12345 or as "12345", and both yield 12345. A value like "12
                // 34" throws FormatException, which is wrapped below.
                bankcode = JsonTools.getInt(response, BANKCODE_RES);
                bic = JsonTools.getString(response, BIC_RES);
                bankname = JsonTools.getString(response, BANKNAME_RES);
                // giropay and giropayid stay null when they are absent or JSON null, so callers
                // cannot rely on a value being present.
                giropay = JsonTools.getInt(response, GIROPAY_RES);
                giropayid = JsonTools.getInt(response, GIROPAYID_RES);
            }
            catch (Exception ex)
            {
                throw new PelroFenException("Error parsing HTTP response", ex);
            }
            return new GiropayBankstatusResponse(bankcode, bic, bankname, giropay, giropayid);
        }

        /// <summary>
        /// to string method.
        /// </summary>
        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("GiropayBankstatus");
            return result.ToString();
        }
    }
}
