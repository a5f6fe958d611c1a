/*
 * Looks up stored account data for a transaction reference. The required reference is the only
 * form field sent. The reply's pkn, holder, bankcode, bankaccount and iban values are returned in
 * a DirectDebitGetPKNResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitGetPKNRequest : PelroFenRequest
    {

        protected const String REFERENCE_REQ = "reference";

        protected const String PKN_RES = "pkn";
        protected const String HOLDER_RES = "holder";
        protected const String BANK_CODE_RES = "bankcode";
        protected const String BANK_ACCOUNT_RES = "bankaccount";
        protected const String IBAN_RES = "iban";

        protected String reference;

	    public DirectDebitGetPKNRequest(Project project, String reference) : base(project) {

            // Throws a plain Exception for a null reference; an empty string passes.
            if (reference == null)
		    {
			    throw new Exception("'reference' is a mandatory field");
		    }
		    this.reference = reference;

        }

        public override String ToString() 
	    {
		    StringBuilder sb = new StringBuilder();
		    sb.Append("DirectDebitGetPKN");
		    return sb.ToString();
	    }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitGetPKNUrl();
        }

        protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = REFERENCE_REQ, Value = reference });
        }

        /**
         * Executes the DirectDebitGetPKN-Request and returns the parsed response.
         *
         * @throws PelroFenException if the response could not be parsed
         */
        public DirectDebitGetPKNResponse execute()
        {
            // Errors while sending are not caught here and reach the caller as thrown.
            Newtonsoft.Json.Linq.JObject jobj = executeRequest();

            String pkn;
            String holder;
            String bankcode;
            String bankaccount;
            String iban;
            try
            {
                // All five values are read with getMandString rather than the getString used by
                // the other requests; any exception from these reads is rethrown as
                // PelroFenException with the original as inner exception.
                pkn = PelroFenRequest.JsonTools.getMandString(jobj, PKN_RES);
                holder = PelroFenRequest.JsonTools.getMandString(jobj, HOLDER_RES);
                bankcode = PelroFenRequest.JsonTools.getMandString(jobj, BANK_CODE_RES);
                bankaccount = PelroFenRequest.JsonTools.getMandString(jobj, BANK_ACCOUNT_RES);
                iban = PelroFenRequest.JsonTools.getMandString(jobj, IBAN_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new DirectDebitGetPKNResponse(pkn, holder, bankcode, bankaccount, iban);
        }
    }
}
