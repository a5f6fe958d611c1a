/*
 * Starts an Apple Pay payment. The constructor checks seven mandatory values and restricts the
 * optional type to "SALE" or "AUTH". getRequestUrl resolves the transaction endpoint through the
 * project's merchant URL provider, and addParameters emits the stored values as key/value entries.
 * execute calls the inherited executeRequest and reads only two reply fields, reference and
 * redirect, into an ApplePayTransactionResponse. Any error while reading them is rethrown as
 * PelroFenException with the cause kept as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class ApplePayTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// The only two type values the constructor accepts; the comparison is exact and
        /// case-sensitive.
        /// </summary>
        protected const String SALE_TYPE = "SALE";
        protected const String AUTH_TYPE = "AUTH";

        /// <summary>
        /// Keys for the outgoing entries, in the order addParameters uses them.
        /// </summary>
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
        /// Reply fields read by execute; this reply carries only these two.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String REDIRECT_RES = "redirect";

        protected String merchantTxId;
        /// <summary>
        /// Plain Int32, so the amount is always sent, 0 included.
        /// </summary>
        protected Int32 amount;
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
        /// Checks run in parameter order and throw a plain Exception at the first failure.
        /// Mandatory values are merchantTxId, currency, purpose, urlRedirect, urlNotify,
        /// billingAddress and basket. type, shippingAddress, customerInfo and kassenzeichen may be
        /// null. Example: a null purpose together with a null basket yields the purpose message.
        /// </summary>
        public ApplePayTransactionRequest(Project project,
                String merchantTxId,
                Int32 amount,
                String currency,
                String purpose,
                String type,
                String urlRedirect,
                String urlNotify,
                String billingAddress,
                String shippingAddress,
                String customerInfo,
                String basket,
                String kassenzeichen) : base(project)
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
            // A null type passes; any other value must equal "SALE" or "AUTH" exactly. For
            // example, "sale" or "Sale" throws "'type' is unknown", and so does "SALE " with a
            // trailing space.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE))
            {
                throw new Exception("'type' is unknown");
            }
            this.type = type;
            // urlRedirect and urlNotify are both required here, unlike in the cancel, capture and
            // refund requests, which take no URLs.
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
        
        /// <summary>
        /// Resolves the transaction endpoint from the merchant reached through the project.
        /// </summary>
        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getApplePayTransactionUrl();
        }

        /// <summary>
        /// The seven mandatory values are always added, since the constructor guarantees them.
        /// type, shippingAddress, customerInfo and kassenzeichen are added only when not null.
        /// Example: with all optional values null, the list holds merchantTxId, amount, currency,
        /// purpose, urlRedirect, urlNotify, billingAddress, basket.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // Example: an amount of 999 is sent as "999".
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            // When type is null no type key is sent at all, rather than an empty value.
            if (type != null)
            {
                parameters.Add(new RequestEntry { Key = TYPE_REQ, Value = type });
            }
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            parameters.Add(new RequestEntry { Key = BILLINGADDRESS_REQ, Value = billingAddress });
            // Optional address and customer data are sent only when given, and in the order shown.
            if (shippingAddress != null) {
                parameters.Add(new RequestEntry { Key = SHIPPINGADDRESS_REQ, Value = shippingAddress });
            }
            if (customerInfo != null) {
                parameters.Add(new RequestEntry { Key = CUSTOMERINFO_REQ, Value = customerInfo });
            } 
            // basket is sent unconditionally because the constructor rejects null.
            parameters.Add(new RequestEntry { Key = BASKET_REQ, Value = basket }); 
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /// <summary>
        /// Only reference and redirect are read from the reply; other fields in the JSON are
        /// ignored here.
        /// </summary>
        public ApplePayTransactionResponse execute()
        {
            JObject responseJson = executeRequest();
            string reference = null;
            string redirect = null;
            try
            {
                // Both values are read as strings; the try block wraps any failure while reading
                // them.
                reference = JsonTools.getString(responseJson, REFERENCE_RES);
                redirect = JsonTools.getString(responseJson, REDIRECT_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // Response arguments are positional: reference first, then redirect.
            ApplePayTransactionResponse response = new ApplePayTransactionResponse(
                reference,
                redirect);

            return response;
        }

        /// <summary>
        /// Returns the fixed text "ApplePayTransaction", with no field values included.
        /// </summary>
        override public String ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("ApplePayTransaction");
            return builder.ToString(); 
        }
    }
}
