/*
 * Asks the service for the sender account data belonging to a direct debit reference and returns
 * account holder, IBAN and BIC as a DirectDebitSenderInfoResponse. The constructor stores the one
 * mandatory value, addParameters sends it as the single field, and execute parses the JObject that
 * executeRequest returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

/*
 * DirectDebit sender info request.
 */

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitSenderInfoRequest : PelroFenRequest
    {
        protected const string REFERENCE_REQ = "reference";

        protected const string ACCOUNT_HOLDER_RES = "accountholder";
        protected const string IBAN_RES = "iban";
        protected const string BIC_RES = "bic";

        protected string reference;

        /// <summary>
        /// Null is rejected before the object exists; an empty string is accepted and sent as is.
        /// </summary>
        public DirectDebitSenderInfoRequest(Project project, String reference) :
            base(project)
        {
            if (reference == null) {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitSenderInfoUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            // The reference is the only key in the list, so the request carries nothing else.
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
        }

        /// <summary>
        /// All three fields are read from the parsed JSON. A parsing failure becomes a
        /// PelroFenException that keeps the original exception as its cause.
        /// </summary>
        public DirectDebitSenderInfoResponse execute()
        {
            JObject response = executeRequest();

            string accountHolder = null, iban = null, bic = null;

            try {
                accountHolder = JsonTools.getString(response, ACCOUNT_HOLDER_RES);
                iban = JsonTools.getString(response, IBAN_RES);
                bic = JsonTools.getString(response, BIC_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // The argument order accountHolder, iban, bic must match the positional parameters of
            // the response constructor.
            return new DirectDebitSenderInfoResponse(accountHolder, iban, bic);
        }

        /// <summary>
        /// Returns only the request name, so the reference never appears in this string.
        /// </summary>
        public override String ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append("DirectDebitSenderInfo");
            return sb.ToString();
        }
    }
}
