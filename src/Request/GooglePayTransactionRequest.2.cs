/*
 * Builds a Google Pay payment request. The constructor validates and stores the transaction data,
 * addParameters turns it into key/value entries, and getRequestUrl takes the transaction endpoint
 * from the project's merchant URL provider. execute sends the request through the base class's
 * executeRequest and reads a reference and a redirect value from the JSON answer into a
 * GooglePayTransactionResponse. Fields are set only in the constructor, so each instance builds
 * the same parameter list every time execute is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    public class GooglePayTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// These are the only accepted values for type. The constructor compares them
        /// case-sensitively, so "sale" or "Auth" is rejected.
        /// </summary>
        protected const String SALE_TYPE = "SALE";
        protected const String AUTH_TYPE = "AUTH";

        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String TYPE_REQ = "type";
        protected const String URL_REDIRECT_REQ = "urlRedirect";
        protected const String URL_NOTIFY_REQ = "urlNotify";
        protected const String BILLINGADDRESS_REQ = "billingAddress";
        protected const String SHIPPINGADDRESS_REQ = "shippingAddress";
        protected const String CUSTOMERINFO_REQ = "customerInfo";
        protected const String BASKET_REQ = "basket";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

        /// <summary>
        /// Keys read from the JSON response in execute.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String REDIRECT_RES = "redirect";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String type;
        protected String urlRedirect;
        protected String urlNotify;
        protected String billingAddress;
        protected String shippingAddress;
        protected String customerInfo;
        protected String basket;
        protected String kassenzeichen;

        /// <summary>
        /// Checks run in parameter order, and the first failing one throws a plain Exception. For
        /// example, with a null purpose and an unknown type, the message names purpose. Mandatory:
        /// merchantTxId, currency, purpose, urlRedirect, urlNotify, billingAddress and basket.
        /// Optional: type, shippingAddress, customerInfo and kassenzeichen. amount is stored
        /// unchecked.
        /// </summary>
        public GooglePayTransactionRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String type, String urlRedirect, String urlNotify, String billingAddress, String shippingAddress, String customerInfo, String basket, String kassenzeichen) : base(project)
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
            if (purpose == null)
            {
                throw new Exception("'purpose' is a mandatory field");
            }
            this.purpose = purpose;
            // A null type passes this check, and addParameters later omits it; any other value
            // must equal SALE_TYPE or AUTH_TYPE exactly.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE))
            {
                throw new Exception("'type' is unknown");
            }
            this.type = type;
            if (urlRedirect == null)
            {
                throw new Exception("'urlRedirect' is a mandatory field");
            }
            this.urlRedirect = urlRedirect;
            if (urlNotify == null)
            {
                throw new Exception("'urlNotify' is a mandatory field");
            }
            this.urlNotify = urlNotify;
            if (billingAddress == null)
            {
                throw new Exception("'billingAddress' is a mandatory field");
            }
            this.billingAddress = billingAddress;
            this.shippingAddress = shippingAddress;
            this.customerInfo = customerInfo;
            if (basket == null)
            {
                throw new Exception("'basket' is a mandatory field");
            }
            this.basket = basket;
            this.kassenzeichen = kassenzeichen;

        }
        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGooglePayTransactionUrl();
        }

        /// <summary>
        /// Mandatory values are always added; optional ones only when not null, so a request
        /// without type carries no type entry at all.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // amount is sent as its decimal string, e.g. 999 becomes "999".
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            if (type != null)
                parameters.Add(new RequestEntry { Key = TYPE_REQ, Value = type });
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            parameters.Add(new RequestEntry { Key = BILLINGADDRESS_REQ, Value = billingAddress });
            if (shippingAddress != null)
                parameters.Add(new RequestEntry { Key = SHIPPINGADDRESS_REQ, Value = shippingAddress });
            if (customerInfo != null)
                parameters.Add(new RequestEntry { Key = CUSTOMERINFO_REQ, Value = customerInfo });
            parameters.Add(new RequestEntry { Key = BASKET_REQ, Value = basket });
            if (kassenzeichen != null)
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
        }
        /// <summary>
        /// Each call runs executeRequest once and returns a new response built from that JSON.
        /// Nothing from the answer is stored on the request object.
        /// </summary>
        public GooglePayTransactionResponse execute()
        {
            JObject json = executeRequest();

            String reference = null;
            String redirect = null;

            // A parse failure becomes PelroFenException with the original error kept as the inner
            // exception.
            try
            {
                reference = JsonTools.getString(json, REFERENCE_RES);
                redirect = JsonTools.getString(json, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }


            return new GooglePayTransactionResponse(reference, redirect);
        }

        /// <summary>
        /// Returns only the operation name, so no field values appear in it, including addresses,
        /// customer data or the basket.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GooglePayTransaction");
            return sb.ToString();
        }
    }
}
