/*
 * Fetches the payer's account holder, IBAN and BIC for a direct-debit reference. The reference
 * must be non-null and is the only form field sent. The three reply values are returned in a
 * DirectDebitSenderInfoResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitSenderInfoRequest : PelroFenRequest
    {

        protected const String REFERENCE_REQ = "reference";

        protected const String ACCOUNT_HOLDER_RES = "accountholder";
        protected const String IBAN_RES = "iban";
        protected const String BIC_RES = "bic";

        protected String reference;

	    public DirectDebitSenderInfoRequest(Project project, String reference) : base(project) {

            // A null reference throws a plain Exception; no other validation happens.
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
	    }

	    public override String ToString() 
	    {
		    StringBuilder sb = new StringBuilder();
		    sb.Append("DirectDebitSenderInfo");
		    return sb.ToString();
	    }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitSenderInfoUrl();
        }

        protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            // Exactly one entry is ever added.
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = REFERENCE_REQ, Value = reference });
        }

        /**
         * Executes the DirectDebitSenderInfo-Request and returns the parsed response.
         *
         * @throws PelroFenException if the response could not be parsed
         */
        public DirectDebitSenderInfoResponse execute()
        {
            Newtonsoft.Json.Linq.JObject jobj = executeRequest();

            // The locals start as null. If a read throws, the method leaves through the catch with
            // a PelroFenException and no response is built.
            String accountholder = null;
            String iban = null;
            String bic = null;
            try
            {
                accountholder = PelroFenRequest.JsonTools.getString(jobj, ACCOUNT_HOLDER_RES);
                iban = PelroFenRequest.JsonTools.getString(jobj, IBAN_RES);
                bic = PelroFenRequest.JsonTools.getString(jobj, BIC_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new DirectDebitSenderInfoResponse(accountholder, iban, bic);
        }
    }
}
