/*
 * Sends a payment-page refund and maps the JSON answer to a PaymentPageRefundResponse. The
 * constructor rejects a null merchantTxId, currency or reference. addParameters sends those with
 * amount, plus purpose and txreference when they are set. execute calls the inherited
 * executeRequest and reads seven fields from the returned object. The endpoint is fetched from the
 * merchant's URL provider through the project.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
namespace ObdeRix.PelroFen.Request
{
    public class PaymentPageRefundRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string REFERENCE_REQ = "reference";
        protected const string PURPOSE_REQ = "purpose";
        /// <summary>
        /// txreference is its own optional key, distinct from the mandatory reference. The two are
        /// sent independently and never checked against each other.
        /// </summary>
        protected const string TX_REFERENCE_REQ = "txreference";
        protected const string REFERENCE_RES = "reference";
        protected const string REFERENCE_PARENT_RES = "referenceParent";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";
        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String reference;
        protected String purpose;
        protected String txreference;
        /// <summary>
        /// The null checks run in the order merchantTxId, currency, reference, and a plain
        /// Exception names the first one that fails. purpose and txreference are optional. amount
        /// is a value type with no range check.
        /// </summary>
        public PaymentPageRefundRequest(Project project, String merchantTxId, int amount, String currency, String reference, String purpose, String txreference)
        : base(project)
        {
            if (merchantTxId == null) throw new Exception("'merchantTxId' is a mandatory field");
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null) throw new Exception("'currency' is a mandatory field");
            this.currency = currency;
            if (reference == null) throw new Exception("'reference' is a mandatory field");
            this.reference = reference;
            this.purpose = purpose;
            this.txreference = txreference;
        }
        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getPaymentPageRefundUrl();
        }
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry() { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry() { Key = REFERENCE_REQ, Value = reference });
            // An optional field that is null is omitted entirely rather than sent with a null
            // value.
            if (purpose != null) parameters.Add(new RequestEntry() { Key = PURPOSE_REQ, Value = purpose });
            if (txreference != null) parameters.Add(new RequestEntry() { Key = TX_REFERENCE_REQ, Value = txreference });
        }
        public PaymentPageRefundResponse execute()
        {
            JObject jsonObject = executeRequest();
            // These locals are assigned only inside the try block. The compiler accepts them
            // without initializers because the catch never falls through, so the return sees every
            // value set.
            String reference;
            String referenceParent;
            String resultReference;
            String backendTxId;
            int? resultAmount;
            String resultCurrency;
            int? resultPayment;
            try
            {
                // resultReference holds the reply's merchant transaction id.
                reference = JsonTools.getString(jsonObject, REFERENCE_RES);
                referenceParent = JsonTools.getString(jsonObject, REFERENCE_PARENT_RES);
                resultReference = JsonTools.getString(jsonObject, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(jsonObject, BACKEND_TX_ID_RES);
                resultAmount = JsonTools.getInt(jsonObject, AMOUNT_RES);
                resultCurrency = JsonTools.getString(jsonObject, CURRENCY_RES);
                resultPayment = JsonTools.getInt(jsonObject, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                // Wraps any read failure, keeping the original as the inner exception, so a
                // malformed answer always surfaces as PelroFenException.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new PaymentPageRefundResponse(reference, referenceParent, resultReference, backendTxId, resultAmount, resultCurrency, resultPayment);
        }
        /// <summary>
        /// Produces the fixed operation name only, so no amount or reference appears in the text.
        /// </summary>
        public override String ToString()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.Append("PaymentPageRefund");
            return buffer.ToString();
        }
    }
}
