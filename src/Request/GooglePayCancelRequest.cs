/*
 * Sends a cancellation for a Google Pay payment, named by its gateway reference, and maps the JSON
 * reply to a GooglePayCancelResponse. Unlike the capture and refund requests, only merchantTxId
 * and reference are required; amount is an int? and currency may be null. The constructor stores
 * the values, addParameters sends only the ones present, and getRequestUrl takes the cancel
 * address from the merchant's URL provider. execute() runs the inherited executeRequest and reads
 * seven reply fields.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace ObdeRix.PelroFen.Request
{
    public class GooglePayCancelRequest : PelroFenRequest { 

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
        /// Nullable, so a cancel can be sent without an amount; null means no amount key in the
        /// request.
        /// </summary>
        protected Nullable<int> amount;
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
        public GooglePayCancelRequest(Project project,
                                    string merchantTxId,
                                    Nullable<int> amount,
                                    string currency,
                                    string purpose,
                                    string reference,
                                    string kassenzeichen,
                                    string basket,
                                    string shippingInfo) : base(project)
        {
            // Only merchantTxId and reference are checked, each throwing a plain System.Exception
            // that names the field. Empty strings pass, since only null is tested.
            if (merchantTxId == null)
            {

                throw new System.Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            // Stored without a range check; any int value, including 0, is sent when present.
            this.amount = amount;
            // currency is not checked here, so it may be null, and then it is not sent.
            this.currency = currency;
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
                // Returns the cancel address from the merchant's URL provider.
                return getProject().getMerchant().getPelroFenUrlProvider().getGooglePayCancelUrl();
        }

        /// <summary>
        /// Appends entries to the given list without clearing it. Only merchantTxId and reference
        /// are always added; amount, currency, purpose, kassenzeichen, basket and shippingInfo are
        /// added when they have a value. The order follows the field declarations.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {

            RequestEntry entryMerchantTxId = new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            };
            parameters.Add(entryMerchantTxId);
            // HasValue guards the entry because ToString on an empty int? gives an empty string,
            // which would otherwise be sent as a blank amount.
            if (amount.HasValue)
            {
                RequestEntry entryAmount = new RequestEntry
                {
                    Key = AMOUNT_REQ,
                    Value = amount.ToString()
                };
                parameters.Add(entryAmount);
            }
            if (currency != null)
            {
                RequestEntry entryCurrency = new RequestEntry
                {
                    Key = CURRENCY_REQ,
                    Value = currency
                };
                parameters.Add(entryCurrency);
            }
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
        /// Copies reference, referenceParent, merchantTxId, backendTxId, amount, currency and
        /// resultPayment from the reply into a GooglePayCancelResponse; the two numbers are read
        /// through JsonTools.getInt as int?.
        /// </summary>
        public GooglePayCancelResponse execute()
        {
            // Outside the try, so exceptions from sending pass through as they are.
            JObject r = executeRequest();
            // None of these locals is initialised; the compiler accepts this because the catch
            // always throws, so the return sees only values assigned in the try.
            string reference;
            string referenceParent;
            string merchantTxId;
            string backendTxId;
            Nullable<int> amount;
            string currency;
            Nullable<int> resultPayment;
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
            catch (Exception e)
            {
                // Parse failures become a PelroFenException that keeps the original as inner
                // exception.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // Argument order must match the response constructor; the many string arguments would
            // still compile if swapped.
            return new GooglePayCancelResponse(reference, referenceParent, merchantTxId,
                            backendTxId, amount, currency, resultPayment);
        }

        
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Only the fixed name "GooglePayCancel" is returned, with no field values.
            sb.Append("GooglePayCancel");
            return sb.ToString();
        }
        

    }
}
