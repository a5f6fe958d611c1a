/*
 * Sends a refund for an earlier Apple Pay payment, named by its gateway reference, and maps the
 * gateway's JSON reply to an ApplePayRefundResponse. The constructor rejects null merchantTxId,
 * currency and reference and keeps every value in a field. getRequestUrl and addParameters turn
 * those fields into the refund address and form entries for the PelroFenRequest base class.
 * execute() calls the inherited executeRequest and reads seven reply fields.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace ObdeRix.PelroFen.Request
{
    public class ApplePayRefundRequest : PelroFenRequest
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
        /// A non-nullable int, so an amount is sent with every refund; no check keeps it positive
        /// or below the captured sum.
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
        public ApplePayRefundRequest(Project project,
                                    string merchantTxId,
                                    int amount,
                                    string currency,
                                    string purpose,
                                    string reference,
                                    string kassenzeichen,
                                    string basket,
                                    string shippingInfo) : base(project)
        {
            // Each failed check throws a plain System.Exception naming the field. Empty strings
            // are accepted, because only null is tested.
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
            // Null is allowed for purpose, kassenzeichen, basket and shippingInfo; a null field is
            // simply not sent.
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
        /// Delegates to the merchant's URL provider, so changing the refund address means changing
        /// that provider, not this class.
        /// </summary>
        protected override string getRequestUrl()
        {
               return getProject().getMerchant().getPelroFenUrlProvider().getApplePayRefundUrl();
        }

        /// <summary>
        /// Adds entries to the list it is given, without clearing it. merchantTxId, amount,
        /// currency and reference are always added; the other four keys only when their fields are
        /// non-null.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {

            RequestEntry entryMerchantTxId = new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            };
            parameters.Add(entryMerchantTxId);
            // For example, an amount of 500 is sent as the text "500".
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
            // shippingInfo is passed on as one opaque string; nothing here checks its format.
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
        /// Builds an ApplePayRefundResponse from reference, referenceParent, merchantTxId,
        /// backendTxId, amount, currency and resultPayment in the reply. amount and resultPayment
        /// are read as int? through JsonTools.getInt.
        /// </summary>
        public ApplePayRefundResponse execute()
        {
            // Exceptions from sending the request come from here and pass through; only the reads
            // below are wrapped.
            JObject r = executeRequest();
            string reference = null;
            // Needs no initial value, because the catch block always throws and the return is
            // reached only after the try has assigned it.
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
                // Wrapping keeps the original exception as the inner one, so the cause of a parse
                // failure can still be seen.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new ApplePayRefundResponse(reference, referenceParent, merchantTxId,
                            backendTxId, amount, currency, resultPayment);
        }
        
        /// <summary>
        /// The text names only the operation and contains no transaction data.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ApplePayRefund");
            return sb.ToString();
        }
        

    }
}
