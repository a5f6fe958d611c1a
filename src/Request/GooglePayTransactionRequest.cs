/*
 * Starts a Google Pay payment with the gateway. The constructor checks and stores the payment
 * data. getRequestUrl and addParameters turn that data into the endpoint and a list of key/value
 * entries. execute runs the inherited executeRequest and reads the reference and redirect values
 * from the JSON answer into a GooglePayTransactionResponse. All state lives in the protected
 * fields set by the constructor, and nothing in this class writes them afterwards, so one instance
 * describes exactly one payment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class GooglePayTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// These are the only values accepted for type besides null. The constructor compares
        /// against them with case-sensitive String.Equals, so "sale" is rejected.
        /// </summary>
        protected const String SALE_TYPE = "SALE";
        protected const String AUTH_TYPE = "AUTH";

        /// <summary>
        /// These are the form keys sent to the gateway, one per stored field. Renaming a constant
        /// changes the key the gateway receives.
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
        /// Keys read from the gateway's JSON answer in execute.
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
        /// Mandatory strings are checked for null in parameter order. The first null one throws a
        /// plain Exception naming it, and later fields are not checked. Empty strings pass the
        /// check. shippingAddress, customerInfo and kassenzeichen may be null, and are then left
        /// out of the request. amount is an int stored without a range check, so 0 or a negative
        /// value is sent as given.
        /// </summary>
        public GooglePayTransactionRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String type, String urlRedirect, String urlNotify, String billingAddress, String shippingAddress, String customerInfo, String basket, String kassenzeichen) : base(project)
        {
            if(merchantTxId == null) {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if(currency == null) {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;
            if(purpose == null) {
                throw new Exception("'purpose' is a mandatory field");
            }
            this.purpose = purpose;
            // type may be null, and then no type entry is sent. Otherwise it must be exactly SALE
            // or AUTH: for example "AUTH" passes and "Auth" throws.
            if(type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE)) {
                throw new Exception("'type' is unknown");
            }
            this.type = type;
            if(urlRedirect == null) {
                throw new Exception("'urlRedirect' is a mandatory field");
            }
            this.urlRedirect = urlRedirect;
            if(urlNotify == null) {
                throw new Exception("'urlNotify' is a mandatory field");
            }
            this.urlNotify = urlNotify;
            if(billingAddress == null) {
                throw new Exception("'billingAddress' is a mandatory field");
            }
            this.billingAddress = billingAddress;
            this.shippingAddress = shippingAddress;
            this.customerInfo = customerInfo;
            if(basket == null) {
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
        /// Entries are appended in a fixed order. Optional values are omitted entirely when null
        /// rather than sent as empty strings. amount is written with int.ToString, so 1999 becomes
        /// "1999".
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry(){Key = MERCHANT_TX_ID_REQ, Value = merchantTxId});
            parameters.Add(new RequestEntry(){Key = AMOUNT_REQ, Value = amount.ToString()});
            parameters.Add(new RequestEntry(){Key = CURRENCY_REQ, Value = currency});
            parameters.Add(new RequestEntry(){Key = PURPOSE_REQ, Value = purpose});
            if(type != null) {
                parameters.Add(new RequestEntry(){Key = TYPE_REQ, Value = type});
            }
            parameters.Add(new RequestEntry(){Key = URL_REDIRECT_REQ, Value = urlRedirect});
            parameters.Add(new RequestEntry(){Key = URL_NOTIFY_REQ, Value = urlNotify});
            parameters.Add(new RequestEntry(){Key = BILLINGADDRESS_REQ, Value = billingAddress});
            if(shippingAddress != null) {
                parameters.Add(new RequestEntry(){Key = SHIPPINGADDRESS_REQ, Value = shippingAddress});
            }
            if(customerInfo != null) {
                parameters.Add(new RequestEntry(){Key = CUSTOMERINFO_REQ, Value = customerInfo});
            }
            parameters.Add(new RequestEntry(){Key = BASKET_REQ, Value = basket});
            if(kassenzeichen != null) {
                parameters.Add(new RequestEntry(){Key = KASSENZEICHEN_REQ, Value = kassenzeichen});
            }
        }

        /// <summary>
        /// executeRequest runs outside the try block, so its own exceptions are not caught here.
        /// Only failures while reading the two JSON fields are wrapped in PelroFenException, with the
        /// original kept as the inner exception.
        /// </summary>
        public GooglePayTransactionResponse execute()
        {
            JObject root = executeRequest();

            String reference = null;
            String redirect = null;
            try
            {
                reference = JsonTools.getString(root, REFERENCE_RES);
                redirect = JsonTools.getString(root, REDIRECT_RES);
            }
            catch(Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new GooglePayTransactionResponse( reference, redirect);
        }

        /// <summary>
        /// Returns only the fixed request name, so printing the request shows no field values such
        /// as addresses or amounts.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GooglePayTransaction");

            return sb.ToString();
        }
    }

}
