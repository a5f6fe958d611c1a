/*
 * Builds a refund request for a Google Pay payment. The constructor checks and stores the refund
 * data, the addParameters override turns it into key/value entries, and getRequestUrl takes the
 * refund endpoint from the project's merchant URL provider. Calling execute sends the request
 * through the base class's executeRequest and copies seven fields of the returned JSON into a
 * GooglePayRefundResponse. Sent and received keys are separate constant sets even where the names
 * match, because the two field lists differ.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    public class GooglePayRefundRequest : PelroFenRequest
    {
        /// <summary>
        /// Keys for the parameters sent in the request; the *_RES constants below are the keys read
        /// back from the JSON response.
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String REFERENCE_REQ = "reference";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";
        protected const String BASKET_REQ = "basket";
        protected const String SHIPPINGINFO_REQ = "shippingInfo";

        protected const String REFERENCE_RES = "reference";
        protected const String REFERENCE_PARENT_RES = "referenceParent";
        protected const String MERCHANT_TX_ID_RES = "merchantTxId";
        protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment";

        /// <summary>
        /// Set only in the constructor. merchantTxId, currency and reference are never null
        /// afterwards; the other strings may be.
        /// </summary>
        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String kassenzeichen;
        protected String basket;
        protected String shippingInfo;

        /// <summary>
        /// Mandatory strings are checked in parameter order, and the first null one throws a plain
        /// Exception naming it. For example, if merchantTxId and currency are both null, the
        /// message names merchantTxId. amount is not checked, so zero or a negative value is
        /// accepted.
        /// </summary>
        public GooglePayRefundRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String reference, String kassenzeichen, String basket, String shippingInfo) : base(project)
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
            this.purpose = purpose;
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
            this.kassenzeichen = kassenzeichen;
            this.basket = basket;
            this.shippingInfo = shippingInfo;

        }
        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGooglePayRefundUrl();
        }

        /// <summary>
        /// Entries follow the constructor's parameter order. Optional fields are left out entirely
        /// when null rather than sent empty.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {

            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // amount is sent as its decimal string, e.g. 1250 becomes "1250".
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            if (purpose != null)
                parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
            if (kassenzeichen != null)
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            if (basket != null)
                parameters.Add(new RequestEntry { Key = BASKET_REQ, Value = basket });
            if (shippingInfo != null)
                parameters.Add(new RequestEntry { Key = SHIPPINGINFO_REQ, Value = shippingInfo });
        }
        /// <summary>
        /// Response values are kept in locals that shadow the fields of the same names, so the
        /// request's own fields stay unchanged.
        /// </summary>
        public GooglePayRefundResponse execute()
        {
            JObject json = executeRequest();

            String reference = null;
            String referenceParent;
            String merchantTxId = null;
            String backendTxId = null;
            int? amount = null;
            String currency = null;
            int? resultPayment = null;

            // Any parse failure is wrapped in PelroFenException, so callers see one exception type
            // for a malformed response.
            try
            {
                reference = JsonTools.getString(json, REFERENCE_RES);
                referenceParent = JsonTools.getString(json, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(json, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(json, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(json, AMOUNT_RES);
                currency = JsonTools.getString(json, CURRENCY_RES);
                resultPayment = JsonTools.getInt(json, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // referenceParent is read only here, after the try has either assigned it or thrown.
            // That is why it needs no initial value.
            return new GooglePayRefundResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);

        }


        /// <summary>
        /// Returns only the operation name, with no field values.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GooglePayRefund");
            return sb.ToString();
        }
    }
}
