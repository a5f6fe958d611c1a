/*
 * Captures a direct-debit amount against an earlier transaction named by reference. The
 * constructor requires merchantTxId, currency and reference. purpose and kassenzeichen are
 * optional and are sent only when non-null. execute sends the request and reads reference,
 * backendTxId, amount, currency and resultPayment from the JSON reply. It returns them in a
 * DirectDebitCaptureResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitCaptureRequest : PelroFenRequest
    {
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String REFERENCE_REQ = "reference";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

        protected const String REFERENCE_RES = "reference";
        /// <summary>
        /// The new modifier marks this as hiding any inherited BACKEND_TX_ID_RES; execute reads the
        /// reply with this class's value.
        /// </summary>
        new protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String kassenzeichen;

        /// <summary>
        /// Checks stop at the first null among merchantTxId, currency and reference and throw a
        /// plain Exception; amount gets no range check.
        /// </summary>
        public DirectDebitCaptureRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String reference, String kassenzeichen) : base(project)
        {
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;

            this.amount = amount;

            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;

            // purpose is optional here, unlike in the transaction requests, so a null is stored
            // and later left out of the form.
            this.purpose = purpose;

            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;

            this.kassenzeichen = kassenzeichen;
        }
        
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("DirectDebitCapture");
            return sb.ToString();
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitCaptureUrl();
        }

        protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            // With purpose and kassenzeichen both null, the list holds four entries: merchantTxId,
            // amount, currency and reference. amount is sent as decimal text, so 500 becomes
            // "500".
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = AMOUNT_REQ, Value = amount + "" });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            if (purpose != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = PURPOSE_REQ, Value = purpose });
            }
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = REFERENCE_REQ, Value = reference });

            if (kassenzeichen != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /**
         * Executes the DirectDebitCapture-Request and returns the parsed response.
         *
         * @throws PelroFenException if the response could not be parsed
         */
        public DirectDebitCaptureResponse execute()
        {
            // Sending happens outside the try block, so only errors from reading the reply are
            // turned into PelroFenException.
            Newtonsoft.Json.Linq.JObject jobj = executeRequest();

            // Every local is assigned before the return is reached, because any failed read leaves
            // the method through the catch.
            String reference = null;
            String backendTxId;
            int? amount;
            String currency;
            int? resultPayment;
            try
            {
                reference = PelroFenRequest.JsonTools.getString(jobj, REFERENCE_RES);
                backendTxId = PelroFenRequest.JsonTools.getString(jobj, BACKEND_TX_ID_RES);
                amount = PelroFenRequest.JsonTools.getInt(jobj, AMOUNT_RES);
                currency = PelroFenRequest.JsonTools.getString(jobj, CURRENCY_RES);
                resultPayment = PelroFenRequest.JsonTools.getInt(jobj, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // Argument order must match the DirectDebitCaptureResponse constructor: reference,
            // backendTxId, amount, currency, resultPayment.
            return new DirectDebitCaptureResponse(reference, backendTxId, amount, currency, resultPayment);
        }
    }
}
