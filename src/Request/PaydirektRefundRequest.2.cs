/*
 * Sends a Paydirekt refund and turns the JSON answer into a PaydirektRefundResponse. The
 * constructor checks the mandatory values and keeps them in fields. addParameters writes those
 * fields as key/value entries. execute calls the inherited executeRequest and reads six fields
 * from the returned object. getRequestUrl and addParameters override PelroFenRequest, and the
 * target URL comes from the project's merchant URL provider, so this class does not hold the
 * endpoint itself.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class PaydirektRefundRequest : PelroFenRequest
    {

        /// <summary>
        /// The _REQ keys are written to the request and the _RES keys are read from the answer.
        /// Some of them share the same text, such as reference and merchantTxId.
        /// </summary>
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string REFERENCE_REQ = "reference";
        protected const string MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ = "merchantReconciliationReferenceNumber";

        protected const string REFERENCE_RES = "reference";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String merchantReconciliationReferenceNumber;

        /// <summary>
        /// Rejects a null merchantTxId, currency, purpose or reference with a plain Exception, not
        /// a PelroFenException. The checks run in that order, so the message names the first
        /// missing value. merchantReconciliationReferenceNumber may be null. amount is a value type
        /// and is stored without any range check.
        /// </summary>
        public PaydirektRefundRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String reference, String merchantReconciliationReferenceNumber)
            : base(project)
        {
            if (merchantTxId == null) throw new Exception("'merchantTxId' is a mandatory field");
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null) throw new Exception("'currency' is a mandatory field");
            this.currency = currency;
            if (purpose == null) throw new Exception("'purpose' is a mandatory field");
            this.purpose = purpose;
            if (reference == null) throw new Exception("'reference' is a mandatory field");
            this.reference = reference;
            this.merchantReconciliationReferenceNumber = merchantReconciliationReferenceNumber;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getPaydirektRefundUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // The int amount is sent as its decimal text, so 1500 becomes "1500".
            parameters.Add(new RequestEntry() { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry() { Key = PURPOSE_REQ, Value = purpose });
            parameters.Add(new RequestEntry() { Key = REFERENCE_REQ, Value = reference });
            // This is the only optional value. When it is null, no entry with this key is added at
            // all, rather than an entry holding null.
            if (merchantReconciliationReferenceNumber != null) parameters.Add(new RequestEntry() { Key = MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ, Value = merchantReconciliationReferenceNumber });
        }

        public PaydirektRefundResponse execute()
        {
            JObject jsonObject = executeRequest();
            // The locals start as null and are replaced only inside the try block. If any read
            // throws, the catch rethrows and none of them reaches the response.
            String reference = null;
            String merchantTxId = null;
            String backendTxId = null;
            int? amount = null;
            String currency = null;
            int? resultPayment = null;
            // Any failure while reading fields is wrapped in PelroFenException with the
            // original as the inner exception, so callers handle a single exception type for a
            // malformed answer.
            try
            {
                reference = JsonTools.getString(jsonObject, REFERENCE_RES);
                merchantTxId = JsonTools.getString(jsonObject, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(jsonObject, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(jsonObject, AMOUNT_RES);
                currency = JsonTools.getString(jsonObject, CURRENCY_RES);
                resultPayment = JsonTools.getInt(jsonObject, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            // amount and resultPayment are passed on as int? exactly as JsonTools.getInt returned
            // them.
            return new PaydirektRefundResponse(reference, merchantTxId, backendTxId, amount, currency, resultPayment);
        }

        /// <summary>
        /// Returns only the fixed operation name and no field values, so a logged request shows
        /// which call it is but not its data.
        /// </summary>
        public override String ToString()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.Append("PaydirektRefund");
            return buffer.ToString();
        }

    }
}
