/*
 * Sends a capture for an earlier Apple Pay payment, named by its gateway reference, and turns the
 * gateway's JSON reply into an ApplePayCaptureResponse. The constructor checks the inputs and
 * stores them in fields. The two protected overrides turn those fields into the target address and
 * the form entries for the PelroFenRequest base class. execute() runs the inherited
 * executeRequest and copies seven fields of the returned JObject into the response.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace ObdeRix.PelroFen.Request
{
    public class ApplePayCaptureRequest : PelroFenRequest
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

        /// <summary>
        /// Set only in the constructor. amount is a plain int, so it can't be missing and is always
        /// sent; nothing checks its range, so 0 or a negative value passes through.
        /// </summary>
        protected string merchantTxId;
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
        public ApplePayCaptureRequest(Project project,
                                    string merchantTxId,
                                    int amount,
                                    string currency,
                                    string purpose,
                                    string reference,
                                    string kassenzeichen,
                                    string basket,
                                    string shippingInfo) : base(project)
        {
            // Only null is rejected; an empty string passes and is sent unchanged. Checks run in
            // parameter order, so if merchantTxId and currency are both null, the merchantTxId
            // message is the one thrown.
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
            // purpose, kassenzeichen, basket and shippingInfo may be null; addParameters then
            // leaves their keys out.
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

        /// <summary>
        /// The address comes from the URL provider of the project's merchant, so it follows that
        /// provider's settings.
        /// </summary>
        protected override string getRequestUrl()
        {
               return getProject().getMerchant().getPelroFenUrlProvider().getApplePayCaptureUrl();
        }

        /// <summary>
        /// Appends entries to the given list without clearing it, in this order: merchantTxId,
        /// amount, currency, purpose, reference, kassenzeichen, basket, shippingInfo. The three
        /// fields checked in the constructor are always added; the others only when non-null.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {

            RequestEntry entryMerchantTxId = new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            };
            parameters.Add(entryMerchantTxId);
            RequestEntry entryAmount = new RequestEntry
            {
                Key = AMOUNT_REQ,
                Value = amount.ToString()
            };
            // amount.ToString() formats the int in decimal, e.g. 1250 becomes "1250".
            parameters.Add(entryAmount);
            RequestEntry entryCurrency = new RequestEntry
            {
                Key = CURRENCY_REQ,
                Value = currency
            };
            parameters.Add(entryCurrency);
            // A null optional field produces no entry at all, not an entry with an empty value.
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
        
        public ApplePayCaptureResponse execute()
        {
            // This call is outside the try, so its exceptions reach the caller unwrapped.
            JObject r = executeRequest();
            string reference = null;
            // Left unassigned on purpose: the catch always throws, so the compiler knows the try
            // assigned it before the return.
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
                // Any failure while reading the reply is rethrown as PelroFenException with
                // the original as inner exception.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // Most arguments are strings, so a swapped order here would still compile; keep it in
            // step with the response constructor.
            return new ApplePayCaptureResponse(reference, referenceParent, merchantTxId,
                            backendTxId, amount, currency, resultPayment);
        }
        
        /// <summary>
        /// Returns only the fixed name "ApplePayCapture", with no field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ApplePayCapture");
            return sb.ToString();
        }
        

    }
}
