/*
 * Builds and sends a refund call for a BlueCode payment and turns the JSON reply into a
 * BlueCodeRefundResponse. The constructor checks and stores the values. addParameters turns them
 * into key/value entries, and getRequestUrl takes the endpoint from the project's merchant
 * settings; both override PelroFenRequest. execute calls the inherited executeRequest, then reads
 * seven fields from the returned JObject.
 */
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class BlueCodeRefundRequest: PelroFenRequest
    {
        // request:
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string REFERENCE_REQ = "reference";
        protected const string PURPOSE_REQ = "purpose";

        // response:
        protected const string REFERENCE_RES = "reference";
        protected const string REFERENCE_PARENT_RES = "referenceParent";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        // request:
        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string reference;
        protected string purpose;

        /// <summary>
        /// The base constructor runs before the checks. A null merchantTxId, currency or reference
        /// throws. They are checked in that order, so the message names the first null one. Empty
        /// strings pass, and purpose may be null.
        /// </summary>
        public BlueCodeRefundRequest(Project project, string merchantTxId, int amount, string currency, string reference, string purpose)
            : base(project)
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
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
            this.purpose = purpose;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getBlueCodeRefundUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // Plain digits: an amount of 1250 is sent as "1250".
            parameters.Add(new RequestEntry() { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry() { Key = REFERENCE_REQ, Value = reference });
            // A null purpose leaves the key out of the list instead of sending it empty.
            if (purpose != null)
            {
                parameters.Add(new RequestEntry() { Key = PURPOSE_REQ, Value = purpose });
            }
        }

        public BlueCodeRefundResponse execute()
        {

            // This call sits outside the try, so exceptions from executeRequest reach the caller
            // unwrapped.
            JObject res = executeRequest();

            // These locals shadow the fields of the same names. From here on, amount, reference
            // and merchantTxId hold reply values, not request values.
            string reference;
            string referenceParent;
            string merchantTxId;
            string backendTxId;
            int? amount;
            string currency;
            int? resultPayment;

            try
            {
                reference = JsonTools.getString(res, REFERENCE_RES);
                referenceParent = JsonTools.getString(res, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(res, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(res, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(res, AMOUNT_RES);
                currency = JsonTools.getString(res, CURRENCY_RES);
                resultPayment = JsonTools.getInt(res, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                // One bad field discards all of them, and the cause is kept as the inner
                // exception. Because this always throws, the locals are assigned on every path
                // that reaches the return.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new BlueCodeRefundResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            // Only the operation name is written; no field values appear.
            str.Append("BlueCodeRefund");

            return str.ToString();
        }
    }
}
