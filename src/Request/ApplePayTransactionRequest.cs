/*
 * Starts a new Apple Pay payment at the gateway and returns the gateway's reference and redirect
 * value as an ApplePayTransactionResponse. The constructor is stricter than the capture and refund
 * requests: it also requires purpose, urlRedirect, urlNotify, billingAddress and basket, and it
 * restricts type. The checked values sit in fields. addParameters turns them into form entries and
 * getRequestUrl picks the transaction address. execute() runs the inherited request and reads two
 * reply fields.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace ObdeRix.PelroFen.Request
{
    public class ApplePayTransactionRequest : PelroFenRequest
    {

        /// <summary>
        /// The only values the constructor accepts for type besides null; the comparison is
        /// case-sensitive.
        /// </summary>
        protected const string SALE_TYPE = "SALE";
        protected const string AUTH_TYPE = "AUTH";
        
        // Mandatory request parameters
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string TYPE_REQ = "type";
        protected const string URL_REDIRECT_REQ = "urlRedirect";
        protected const string URL_NOTIFY_REQ = "urlNotify";
        protected const string BILLINGADDRESS_REQ = "billingAddress";
        protected const string SHIPPINGADDRESS_REQ = "shippingAddress";
        protected const string CUSTOMERINFO_REQ = "customerInfo";
        protected const string BASKET_REQ = "basket";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        // Mandatory response fields
        protected const string REFERENCE_RES = "reference";
        protected const string REDIRECT_RES = "redirect";

        /// <summary>
        /// Set once in the constructor; shippingAddress, customerInfo, kassenzeichen and type may
        /// be null, all other strings are non-null after construction.
        /// </summary>
        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string type;
        protected string urlRedirect;
        protected string urlNotify;
        protected string billingAddress;
        protected string shippingAddress;
        protected string customerInfo;
        protected string basket;
        protected string kassenzeichen;

        /**
         * @param project
         * @param merchantTxId
         * @param amount
         * @param currency
         * @param purpose
         * @param type
         * @param urlRedirect
         * @param urlNotify
         * @param billingAddress
         * @param shippingAddress
         * @param customerInfo
         * @param basket
         * @param kassenzeichen
         * @throws Exception
         */
        public ApplePayTransactionRequest (Project project, 
            string merchantTxId, 
            int amount, 
            string currency, 
            string purpose, 
            string type, 
            string urlRedirect,
            string urlNotify,
            string billingAddress,
            string shippingAddress,
            string customerInfo,
            string basket,
            string kassenzeichen) : base(project)
        {
            // Fields are checked one by one in parameter order, and each throws a plain
            // System.Exception naming the field. Only null is rejected, so empty strings pass.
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
            
            if (purpose == null)
            {
                throw new System.Exception("'purpose' is a mandatory field");
            }
            this.purpose = purpose;
            // type may be null, "SALE" or "AUTH"; anything else throws. For example, "sale" fails,
            // because string.Equals compares ordinally, and "AUTH" passes.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE))
            {

                throw new System.Exception("'type' is unknown");
            }
            this.type = type;
            if (urlRedirect == null)
            {

                throw new System.Exception("'urlRedirect' is a mandatory field");
            }
            this.urlRedirect = urlRedirect;
            if (urlNotify == null)
            {

                throw new System.Exception("'urlNotify' is a mandatory field");
            }
            this.urlNotify = urlNotify;
            if (billingAddress == null)
            {

                throw new System.Exception("'billingAddress' is a mandatory field");
            }
            this.billingAddress = billingAddress;
            // shippingAddress and customerInfo are optional and skip the null check.
            this.shippingAddress = shippingAddress;
            this.customerInfo = customerInfo;
            if (basket == null)
            {

                throw new System.Exception("'basket' is a mandatory field");
            }
            this.basket = basket;
            this.kassenzeichen = kassenzeichen;
        }

        protected override string getRequestUrl()
        {
                // The address is taken from the merchant's URL provider rather than stored here.
                return getProject().getMerchant().getPelroFenUrlProvider().getApplePayTransactionUrl();
        }

        /// <summary>
        /// Appends entries in the order merchantTxId, amount, currency, purpose, type, urlRedirect,
        /// urlNotify, billingAddress, shippingAddress, customerInfo, basket, kassenzeichen, to a
        /// list it does not clear. Type, shippingAddress, customerInfo and kassenzeichen are added
        /// only when non-null; the rest always.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {

            RequestEntry entryMerchantTxId = new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            };
            parameters.Add(entryMerchantTxId);
            // The int amount is sent as its decimal text, e.g. 1999 becomes "1999"; zero or
            // negative values are not checked.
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
            RequestEntry entryPurpose = new RequestEntry
            {
                Key = PURPOSE_REQ,
                Value = purpose
            };
            parameters.Add(entryPurpose);
            // With a null type no type entry is sent, so no type value reaches the gateway.
            if (type != null)
            {
                RequestEntry entryType = new RequestEntry
                {
                    Key = TYPE_REQ,
                    Value = type
                };
                parameters.Add(entryType);
            }
            RequestEntry entryUrlRedirect = new RequestEntry
            {
                Key = URL_REDIRECT_REQ,
                Value = urlRedirect
            };
            parameters.Add(entryUrlRedirect);
            RequestEntry entryUrlNotify = new RequestEntry
            {
                Key = URL_NOTIFY_REQ,
                Value = urlNotify
            };
            parameters.Add(entryUrlNotify);
            RequestEntry entryBillingAddress = new RequestEntry
            {
                Key = BILLINGADDRESS_REQ,
                Value = billingAddress
            };
            parameters.Add(entryBillingAddress);
            if (shippingAddress != null)
            {
                RequestEntry entryShippingAddress = new RequestEntry
                {
                    Key = SHIPPINGADDRESS_REQ,
                    Value = shippingAddress
                };
                parameters.Add(entryShippingAddress);
            }
            if (customerInfo != null)
            {
                RequestEntry entryCustomerInfo = new RequestEntry
                {
                    Key = CUSTOMERINFO_REQ,
                    Value = customerInfo
                };
                parameters.Add(entryCustomerInfo);
            }
            // basket is always present here, because the constructor throws on null.
            RequestEntry entryBasket = new RequestEntry
            {
                Key = BASKET_REQ,
                Value = basket
            };
            parameters.Add(entryBasket);
            if (kassenzeichen != null)
            {
                RequestEntry entryKassenzeichen = new RequestEntry
                {
                    Key = KASSENZEICHEN_REQ,
                    Value = kassenzeichen
                };
                parameters.Add(entryKassenzeichen);
            }
        }

        
        /// <summary>
        /// Reads only reference and redirect from the reply; any other fields in the JObject are
        /// ignored.
        /// </summary>
        public ApplePayTransactionResponse execute()
        {
            // Failures while sending happen outside the try and reach the caller unwrapped.
            JObject r = executeRequest();
            string reference = null;
            string redirect = null;
            try
            {
                reference = JsonTools.getString(r, REFERENCE_RES);
                redirect = JsonTools.getString(r, REDIRECT_RES);
            }
            catch (Exception e)
            {
                // Failures while reading the two fields become a PelroFenException with the
                // original as inner exception.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            // Both values come from JsonTools.getString and are passed on as returned.
            return new ApplePayTransactionResponse(reference, redirect);
        }
        
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The result is the fixed name "ApplePayTransaction" and holds no request data.
            sb.Append("ApplePayTransaction");
            return sb.ToString();
        }
        

    }
}
