/*
 * Sends a capture for an earlier Google Pay payment, named by its gateway reference, and turns the
 * JSON reply into a GooglePayCaptureResponse. The constructor rejects null merchantTxId, currency
 * and reference, and stores all inputs in fields. getRequestUrl and addParameters give the
 * PelroFenRequest base class the capture address and form entries. execute() runs the
 * inherited executeRequest and reads seven fields from the returned JObject.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace ObdeRix.PelroFen.Request
{
    public class GooglePayCaptureRequest : PelroFenRequest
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
        /// A plain int, so an amount is always part of the capture; no range check is made.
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
        public GooglePayCaptureRequest(Project project,
                                    string merchantTxId,
                                    int amount,
                                    string currency,
                                    string purpose,
                                    string reference,
                                    string kassenzeichen,
                                    string basket,
                                    string shippingInfo) : base(project)
        {
            // Only null fails; an empty string passes and is sent. The first null field in
            // parameter order decides the exception message.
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
            // omits those keys.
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
                // The capture address comes from the URL provider of the project's merchant.
                return getProject().getMerchant().getPelroFenUrlProvider().getGooglePayCaptureUrl();
        }

        /// <summary>
        /// Adds entries, without clearing the list, in the order merchantTxId, amount, currency,
        /// purpose, reference, kassenzeichen, basket, shippingInfo. The first three and reference
        /// are always added; the other four only when non-null.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {

            RequestEntry entryMerchantTxId = new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            };
            parameters.Add(entryMerchantTxId);
            // The int is sent as decimal text, e.g. 4200 becomes "4200".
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
            // Optional fields with null produce no entry, not an empty one.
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
        /// Builds a GooglePayCaptureResponse from reference, referenceParent, merchantTxId,
        /// backendTxId, amount, currency and resultPayment; amount and resultPayment are read with
        /// JsonTools.getInt as int?.
        /// </summary>
        public GooglePayCaptureResponse execute()
        {
            // Exceptions from sending are not caught here and reach the caller unchanged.
            JObject r = executeRequest();
            string reference = null;
            // Unassigned until the try; this compiles because the catch always throws, so the
            // return only runs after the assignment.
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
                // A failure reading any field is rethrown as PelroFenException with the cause
                // as inner exception.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // Keep the argument order in step with the response constructor; swapped strings would
            // not be caught by the compiler.
            return new GooglePayCaptureResponse(reference, referenceParent, merchantTxId,
                            backendTxId, amount, currency, resultPayment);
        }

        
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The text is fixed and contains no merchantTxId, amount or reference.
            sb.Append("GooglePayCapture");
            return sb.ToString();
        }
        

    }
}
