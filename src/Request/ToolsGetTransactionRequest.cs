/*
 * Looks up one transaction by its reference and turns the JSON reply into a
 * ToolsGetTransactionResponse. The constructor stores the reference. addParameters sends it as the
 * only parameter, and getRequestUrl takes the endpoint from the project's merchant URL provider.
 * execute runs the inherited request, reads seven named fields from the reply, and wraps any read
 * failure in PelroFenException.
 */
using ObdeRix.PelroFen.Response;
using System;
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Request
{
    public class ToolsGetTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// This is the key sent in the request; the identical text for reading the reply is kept in
        /// its own constant below.
        /// </summary>
        protected const String REFERENCE_REQ = "reference";
        protected const String REFERENCE_RES = "reference";
        protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment";
        protected const String RESULT_AVS_RES = "resultAVS";
        protected const String OBV_NAME_RES = "obvName";

        protected String reference;

        public ToolsGetTransactionRequest(Project project, String reference) : base(project)
        {
            // Only null is rejected here; an empty string passes through unchanged.
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        protected override String getRequestUrl()
        {
            // The endpoint comes from the merchant's URL provider, reached through the project
            // given to the constructor.
            return getProject().getMerchant().getPelroFenUrlProvider().getToolsGetTransactionUrl();
        }

        protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = this.reference });
        }

        public ToolsGetTransactionResponse execute()
        {
            var response = executeRequest();

            String reference = null;
            String backendTxId = null;
            int? amount = null;
            String currency = null;
            int? resultPayment = null;
            int? resultAVS = null;
            String obvName = null;
            // Fields are read one by one; if any read throws, no response is built, even for
            // fields already read.
            try
            {
                reference = JsonTools.getString(response, REFERENCE_RES);
                backendTxId = JsonTools.getString(response, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(response, AMOUNT_RES);
                currency = JsonTools.getString(response, CURRENCY_RES);
                resultPayment = JsonTools.getInt(response, RESULT_PAYMENT_RES);
                resultAVS = JsonTools.getInt(response, RESULT_AVS_RES);
                obvName = JsonTools.getString(response, OBV_NAME_RES);
            }
            catch (Exception e)
            {
                // Any parsing failure surfaces as PelroFenException, with the original error
                // kept as the inner exception.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new ToolsGetTransactionResponse(reference, backendTxId, amount, currency, resultPayment, resultAVS, obvName);
        }

        public override String ToString()
        {
            var builder = new System.Text.StringBuilder();
            // The text names only the operation and leaves out the reference.
            builder.Append("ToolsGetTransaction");
            return builder.ToString();
        }
    }
}
