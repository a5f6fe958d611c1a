/*
 * Builds a refund request for an earlier direct debit transaction and turns the service's JSON
 * answer into a DirectDebitRefundResponse. The constructor checks the mandatory values and stores
 * them. The getRequestUrl and addParameters overrides then supply PelroFenRequest with the
 * endpoint, taken from the project's merchant URL provider, and with the ordered key/value list.
 * execute reads the returned JObject. Validation happens only at construction, so an object with a
 * null mandatory value is never created.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

/*
 * DirectDebit refund request.
 */

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitRefundRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string REFERENCE_REQ = "reference";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        protected const string REFERENCE_RES = "reference";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string reference;
        protected string kassenzeichen;

        /// <summary>
        /// Only null is rejected for merchantTxId, currency and reference; an empty string passes.
        /// The checks run in field order, so if both merchantTxId and currency are null the caller
        /// sees the merchantTxId message. purpose and kassenzeichen may be null and are then left
        /// out of the request.
        /// </summary>
        public DirectDebitRefundRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string reference,
            string kassenzeichen) :
            base(project)
        {
            if (merchantTxId == null) {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null) {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;
            this.purpose = purpose;
            if (reference == null) {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
            this.kassenzeichen = kassenzeichen;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitRefundUrl();
        }

        /// <summary>
        /// merchantTxId, amount, currency and reference are always added, in that order; purpose
        /// and kassenzeichen are added only when not null, each in its own slot. An amount of 1250
        /// is sent as the string "1250".
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            if (purpose != null) {
                parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            }
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
            if (kassenzeichen != null) {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        public DirectDebitRefundResponse execute()
        {
            JObject response = executeRequest();

            // Only reference is preset to null. The other locals need no initial value because the
            // catch block always throws, so every path that reaches the return has assigned them.
            string reference = null, backendTxId;
            // amount and resultPayment are int?, matching the nullable values read from the
            // response and passed on to DirectDebitRefundResponse.
            int? amount, resultPayment;
            string currency;

            // Any failure while reading fields is wrapped as PelroFenException, so callers
            // handle one exception type for a malformed response.
            try {
                reference = JsonTools.getString(response, REFERENCE_RES);
                backendTxId = JsonTools.getString(response, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(response, AMOUNT_RES);
                currency = JsonTools.getString(response, CURRENCY_RES);
                resultPayment = JsonTools.getInt(response, RESULT_PAYMENT_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // The argument order reference, backendTxId, amount, currency, resultPayment has to
            // match the positional parameters of the response constructor.
            return new DirectDebitRefundResponse(reference, backendTxId, amount, currency, resultPayment);
        }

        /// <summary>
        /// Returns the fixed request name, without any field values.
        /// </summary>
        public override String ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append("DirectDebitRefund");
            return sb.ToString();
        }
    }
}
