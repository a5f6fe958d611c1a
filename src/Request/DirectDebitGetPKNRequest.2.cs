using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Request;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    /**
     * Through this request, the PKN to a "pseudo direct debit account", the holder of the account, the bank and account code and the IBAN can be queried
     */
    public class DirectDebitGetPKNRequest : PelroFenRequest
    {        
        /// <summary>
        /// Only the reference is sent. The reply must carry all five account fields listed below.
        /// </summary>
        protected const String REFERENCE_REQ = "reference";        
        protected const String PKN_RES = "pkn";
        protected const String HOLDER_RES = "holder";
        protected const String BANK_CODE_RES = "bankcode";
        protected const String BANK_ACCOUNT_RES = "bankaccount";
        protected const String IBAN_RES = "iban";

        protected String reference;
        
        /**
         * @param project    The project to be processed
         * @param reference A unique transaction identification supplied by the HPC Backend
         */
        public DirectDebitGetPKNRequest(Project project, String reference) : base(project)
        {
            // A null reference is rejected before any request is built.
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        /// <seealso cref="ObdeRix.PelroFen.Request.PelroFenRequest.getRequestUrl"/>
        protected override String getRequestUrl()
        {
            // The endpoint comes from the merchant's URL provider.
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitGetPKNUrl();
        }

        /// <seealso cref="ObdeRix.PelroFen.Request.PelroFenRequest.addParameters"/>
        protected override void addParameters(List<RequestEntry> parameters)
        {            
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
        }

        /**
         * Executes the request
         * @return The response of the request
         * @throws PelroFenException Thrown in case of an error
         */
        public ObdeRix.PelroFen.Response.DirectDebitGetPKNResponse execute()
        {
            // Failures from sending the request come from executeRequest and are not wrapped here.
            JObject responseJSON = executeRequest();
            String pkn = null;
            String holder = null;
            String bankcode = null;
            String bankaccount = null;
            String iban = null;
            try
            {
                // Every field is read with getMandString, so this reply is treated as requiring
                // all five values, including both the bank code and account pair and the IBAN.
                pkn = JsonTools.getMandString(responseJSON, PKN_RES);
                holder = JsonTools.getMandString(responseJSON, HOLDER_RES);
                bankcode = JsonTools.getMandString(responseJSON, BANK_CODE_RES);
                bankaccount = JsonTools.getMandString(responseJSON, BANK_ACCOUNT_RES);
                iban = JsonTools.getMandString(responseJSON, IBAN_RES);
            }
            catch (Exception e)
            {
                // Any failure while reading the fields is rethrown as PelroFenException.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.DirectDebitGetPKNResponse(pkn, holder, bankcode, bankaccount, iban);
        }

        /// <seealso cref="System.Object.ToString"/>
        public override string ToString()
        {
            StringBuilder res = new StringBuilder();
            res.Append("DirectDebitGetPKN");
            return res.ToString();
        }
    }
}
