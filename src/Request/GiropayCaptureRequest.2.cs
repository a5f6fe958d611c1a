/*
 * Builds and sends a capture call for an earlier transaction under a Project's merchant settings,
 * then turns the JSON reply into a GiropayCaptureResponse. The constructor checks that
 * merchantTxId, currency, purpose and reference are non-null and stores the three optional values
 * as given. addParameters writes the mandatory fields first and adds each optional one only when
 * it has a value, while getRequestUrl takes the endpoint from the merchant's URL provider. execute
 * calls the inherited executeRequest and then reads six reply fields by the *_RES keys, so a
 * caller constructs the object and then calls execute.
 */
using ObdeRix.PelroFen.Response;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class GiropayCaptureRequest : PelroFenRequest
    {
        /// <summary>
        /// Keys for outgoing parameters; each *_REQ value is the name its matching field is sent
        /// under.
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String REFERENCE_REQ = "reference";
        protected const String MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ = "merchantReconciliationReferenceNumber";
        protected const String FINAL_CAPTURE_REQ = "final";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

        /// <summary>
        /// Keys looked up in the JSON reply by execute; several share their text with a request key
        /// but are kept as separate constants.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String MERCHANT_TX_ID_RES = "merchantTxId";
        protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String merchantReconciliationReferenceNumber;
        /// <summary>
        /// Nullable so that leaving it unset differs from false: null sends no final parameter at
        /// all.
        /// </summary>
        protected Boolean? finalCapture;
        protected String kassenzeichen;

        public GiropayCaptureRequest(Project project,
            String merchantTxId,
            int amount,
            String currency,
            String purpose,
            String reference,
            String merchantReconciliationReferenceNumber,
            Boolean? finalCapture,
            String kassenzeichen
        ) : base(project)
        {
            // Mandatory checks run in parameter order, so with several nulls the message names the
            // first one, e.g. a null merchantTxId and a null currency reports merchantTxId. amount
            // is stored unchecked, so zero or negative values pass.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            else
                this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
            else
                this.currency = currency;
            if (purpose == null)
            {
                throw new Exception("'purpose' is a mandatory field");
            }
            else
                this.purpose = purpose;
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            else
                this.reference = reference;
            // The last three values are optional and stored as given, null included.
            this.merchantReconciliationReferenceNumber = merchantReconciliationReferenceNumber;
            this.finalCapture = finalCapture;
            this.kassenzeichen = kassenzeichen;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropayCaptureUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // amount is sent as the decimal text of the int with no scaling, e.g. 1250 becomes
            // "1250".
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
            if (merchantReconciliationReferenceNumber != null)
            {
                parameters.Add(new RequestEntry { Key = MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ, Value = merchantReconciliationReferenceNumber });
            }
            if (finalCapture.HasValue)
            {
                // bool.ToString gives "True" or "False" with a capital letter, so that exact text
                // is what gets sent.
                parameters.Add(new RequestEntry { Key = FINAL_CAPTURE_REQ, Value = finalCapture.Value.ToString() });
            }
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /// <summary>
        /// Sends the request and maps the JSON reply; any error while reading a field is wrapped in
        /// PelroFenException with the original as inner exception.
        /// </summary>
        public GiropayCaptureResponse execute()
        {
            // executeRequest sits outside the try, so failures it raises reach the caller
            // unwrapped; only the field reads are wrapped.
            var httpResponse = executeRequest();

            String reference = null;
            String merchantTxId = null;
            String backendTxId = null;
            // Declared before the try so they are still in scope for the response constructor
            // after it.
            int? amount = null;
            String currency = null;
            int? resultPayment = null;

            try
            {
                reference = JsonTools.getString(httpResponse, REFERENCE_RES);
                merchantTxId = JsonTools.getString(httpResponse, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(httpResponse, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(httpResponse, AMOUNT_RES);
                currency = JsonTools.getString(httpResponse, CURRENCY_RES);
                resultPayment = JsonTools.getInt(httpResponse, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                // The first failing read stops the rest, and nothing partial is returned.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new GiropayCaptureResponse(reference, merchantTxId, backendTxId, amount, currency, resultPayment);
        }

        /// <summary>
        /// Returns a fixed label with no field values, so logging it shows none of the request
        /// data.
        /// </summary>
        public override String ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("GiropayCapture");
            return stringBuilder.ToString();
        }
    }
}
