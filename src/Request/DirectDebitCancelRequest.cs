/*
 * Cancels an earlier direct-debit operation identified by merchantTxId and reference, and the
 * constructor requires both. addParameters sends exactly those two form fields. execute reads
 * seven values from the JSON reply into a DirectDebitCancelResponse and wraps any error from those
 * reads in PelroFenException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitCancelRequest : PelroFenRequest
    {

        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String REFERENCE_REQ = "reference";

        protected const String REFERENCE_RES = "reference";
        protected const String REFERENCE_PARENT_RES = "referenceParent";
        protected const String MERCHANT_TX_ID_RES = "merchantTxId";
        /// <summary>
        /// The new modifier marks this as hiding any inherited BACKEND_TX_ID_RES; the read in
        /// execute uses this class's value.
        /// </summary>
        protected new const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment";

        protected String merchantTxId;
        protected String reference;

	    public DirectDebitCancelRequest(Project project, String merchantTxId, String reference) : base(project) {

            // A plain Exception is thrown for the first null argument; empty strings pass, since
            // no other check is made.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;

            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
	    }

	    public override String ToString() 
	    {
		    StringBuilder sb = new StringBuilder();
		    sb.Append("DirectDebitCancel");
		    return sb.ToString();
	    }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitCancelUrl();
        }

        protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            // Both values are mandatory, so the list always gets exactly these two entries.
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = REFERENCE_REQ, Value = reference });
        }

        /**
         * Executes the DirectDebitCancel-Request and returns the parsed response.
         *
         * @throws PelroFenException if the response could not be parsed
         */
        public DirectDebitCancelResponse execute()
        {
            // Called before the try block, so errors from sending are not wrapped in
            // PelroFenException.
            Newtonsoft.Json.Linq.JObject jobj = executeRequest();

            String reference;
            String referenceParent;
            String merchantTxId;
            String backendTxId;
            int? amount;
            String currency;
            int? resultPayment;
            try
            {
                // REFERENCE_REQ holds the same "reference" key as REFERENCE_RES, so this reads the
                // reply's reference field.
                reference = PelroFenRequest.JsonTools.getString(jobj, REFERENCE_REQ);
                referenceParent = PelroFenRequest.JsonTools.getString(jobj, REFERENCE_PARENT_RES);       
                merchantTxId = PelroFenRequest.JsonTools.getString(jobj, MERCHANT_TX_ID_RES);
                backendTxId = PelroFenRequest.JsonTools.getString(jobj, BACKEND_TX_ID_RES);
                // amount and resultPayment come back from getInt as nullable ints and are handed
                // to the response as they are.
                amount = PelroFenRequest.JsonTools.getInt(jobj, AMOUNT_RES);
                currency = PelroFenRequest.JsonTools.getString(jobj, CURRENCY_RES);
                resultPayment = PelroFenRequest.JsonTools.getInt(jobj, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new DirectDebitCancelResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
        }
    }
}
