/*
 * Sends a refund for an earlier Google Pay payment, named by its gateway reference, and maps the
 * gateway's JSON reply to a GooglePayRefundResponse. The constructor rejects null merchantTxId,
 * currency and reference and keeps every input in a field. addParameters turns the fields into
 * form entries, and getRequestUrl picks the refund address from the merchant's URL provider.
 * execute() runs the inherited executeRequest and reads seven reply fields.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace ObdeRix.PelroFen.Request
{
    public class GooglePayRefundRequest : PelroFenRequest
    {
        // Mandatory request parameters
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string REFERENCE_REQ = "reference";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";
        protected const string BASKET_REQ = "basket";
        protected const string SHIPPINGINFO_REQ = "shippingInfo";

        // Mandatory response fields
        protected const string REFERENCE_RES = "reference";
        protected const string REFERENCE_PARENT_RES = "referenceParent";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        protected string merchantTxId;
        /// <summary>
        /// Non-nullable, so every refund carries an amount; nothing checks that it is positive.
        /// </summary>
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string reference;
        protected string kassenzeichen;
        protected string basket;
        protected string shippingInfo;

        /**
         * @param project
         * @param merchantTxId
         * @param amount
         * @param currency
         * @param purpose
         * @param reference
         * @param kassenzeichen
         * @param basket
         * @param shippingInfo
         * @throws Exception
         */
        public GooglePayRefundRequest(Project project,
                                    string merchantTxId,
                                    int amount,
                                    string currency,
                                    string purpose,
                                    string reference,
                                    string kassenzeichen,
                                    string basket,
                                    string shippingInfo) : base(project)
        {
            // Each check throws a plain System.Exception naming the field, and the checks run in
            // parameter order. Empty strings are not rejected.
            if (merchantTxId == null)
            {
                throw new System.Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null)
            {
                throw new System.Exception("'currency' is a mandatory field");
            }
            this.currency = currency;
            // Optional values: purpose, kassenzeichen, basket and shippingInfo may be null and are
            // then left out of the request.
            this.purpose = purpose;
            if (reference == null)
            {

                throw new System.Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
            this.kassenzeichen = kassenzeichen;
            this.basket = basket;
            this.shippingInfo = shippingInfo;
        }

        protected override string getRequestUrl()
        {
                // Changing the refund address is done in the merchant's URL provider, not here.
                return getProject().getMerchant().getPelroFenUrlProvider().getGooglePayRefundUrl();
        }

        /// <summary>
        /// Appends to the given list without clearing it. merchantTxId, amount, currency and
        /// reference are always added, in that order around purpose; purpose, kassenzeichen, basket
        /// and shippingInfo only when non-null.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {

            RequestEntry entryMerchantTxId = new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            };
            parameters.Add(entryMerchantTxId);
            // For an amount of 750 the entry's value is the text "750".
            RequestEntry entryAmount = new RequestEntry
            {
                Key = AMOUNT_REQ,
                Value = amount.ToString()
            };
            parameters.Add(entryAmount);
            RequestEntry entryCurrency = new RequestEntry
            {
                Key = CURRENCY_REQ,
                Value = currency
            };
            parameters.Add(entryCurrency);
            if (purpose != null)
            {
                RequestEntry entryPurpose = new RequestEntry
                {
                    Key = PURPOSE_REQ,
                    Value = purpose
                };
                parameters.Add(entryPurpose);
            }
            RequestEntry entryReference = new RequestEntry
            {
                Key = REFERENCE_REQ,
                Value = reference
            };
            parameters.Add(entryReference);
            if (kassenzeichen != null)
            {
                RequestEntry entryKassenzeichen = new RequestEntry
                {
                    Key = KASSENZEICHEN_REQ,
                    Value = kassenzeichen
                };
                parameters.Add(entryKassenzeichen);
            }
            if (basket != null)
            {
                RequestEntry entryBasket = new RequestEntry
                {
                    Key = BASKET_REQ,
                    Value = basket
                };
                parameters.Add(entryBasket);
            }
            // shippingInfo is forwarded as one opaque string; its content is not checked.
            if (shippingInfo != null)
            {
                RequestEntry entryShippingInfo = new RequestEntry
                {
                    Key = SHIPPINGINFO_REQ,
                    Value = shippingInfo
                };
                parameters.Add(entryShippingInfo);
            }

        }

        
        /// <summary>
        /// Reads reference, referenceParent, merchantTxId, backendTxId, amount, currency and
        /// resultPayment from the reply into a GooglePayRefundResponse; the two numbers are read as
        /// int? through JsonTools.getInt.
        /// </summary>
        public GooglePayRefundResponse execute()
        {
            // Outside the try: exceptions raised while sending pass through unwrapped.
            JObject r = executeRequest();
            string reference = null;
            // Declared without a value; this compiles because the catch always throws, so only
            // assigned values reach the return.
            string referenceParent;
            string merchantTxId = null;
            string backendTxId = null;
            int? amount = null;
            string currency = null;
            int? resultPayment = null;
            try
            {
                reference = JsonTools.getString(r, REFERENCE_RES);
                referenceParent = JsonTools.getString(r, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(r, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(r, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(r, AMOUNT_RES);
                currency = JsonTools.getString(r, CURRENCY_RES);
                resultPayment = JsonTools.getInt(r, RESULT_PAYMENT_RES);
            }
            catch (System.Exception e)
            {
                // Reading failures surface as PelroFenException, with the original exception
                // kept as inner.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new GooglePayRefundResponse(reference, referenceParent, merchantTxId,
                            backendTxId, amount, currency, resultPayment);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Returns only the operation name, with no request data.
            sb.Append("GooglePayRefund");
            return sb.ToString();
        }
        

    }
}
