/*
 * Starts a new payment: it checks and stores the order data, sends it to the transaction endpoint
 * and returns the reply's reference and redirect in a KlarnaTransactionResponse. merchantTxId,
 * currency, purpose, urlRedirect, urlNotify and basket must be non-null, and type may be null but
 * otherwise must be SALE or AUTH. The remaining inputs are optional. addParameters always sends
 * the mandatory strings and amount and adds each optional field only when non-null, and execute
 * reads just two reply fields after the inherited executeRequest.
 */
using ObdeRix.PelroFen.Response;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class KlarnaTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// The only accepted values of type; they are compared with string.Equals, so matching is
        /// exact and case-sensitive.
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
        protected const String LOCALE_REQ = "locale";
        protected const String BILLINGADDRESS_REQ = "billingAddress";
        protected const String SHIPPINGADDRESS_REQ = "shippingAddress";
        protected const String CUSTOMERINFO_REQ = "customerInfo";
        protected const String BASKET_REQ = "basket";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

        /// <summary>
        /// Only these two reply keys are read by execute.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String REDIRECT_RES = "redirect";

        /// <summary>
        /// Stored exactly as passed; the constructor decides which of them may be null.
        /// </summary>
        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        /// <summary>
        /// Null means the type parameter is not sent.
        /// </summary>
        protected String type;
        protected String urlRedirect;
        protected String urlNotify;
        protected String locale;
        protected String billingAddress;
        protected String shippingAddress;
        protected String customerInfo;
        protected String basket;
        protected String kassenzeichen;

        public KlarnaTransactionRequest(Project project,
            String merchantTxId,
            int amount,
            String currency,
            String purpose,
            String type,
            String urlRedirect,
            String urlNotify,
            String locale,
            String billingAddress,
            String shippingAddress,
            String customerInfo,
            String basket,
            String kassenzeichen
        ) : base(project)
        {
            // Checks run in constructor parameter order, so with several bad inputs the message
            // names the first, e.g. a null purpose is reported before a null basket.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            else
                this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
            else
                this.currency = currency;
            if (purpose == null)
            {
                throw new Exception("'purpose' is a mandatory field");
            }
            else
                this.purpose = purpose;
            // Null passes; any other value must equal SALE_TYPE or AUTH_TYPE exactly, e.g. "sale"
            // or "SALE " throws 'type' is unknown.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE))
            {
                throw new Exception("'type' is unknown");
            }
            else
                this.type = type;
            if (urlRedirect == null)
            {
                throw new Exception("'urlRedirect' is a mandatory field");
            }
            else
                this.urlRedirect = urlRedirect;
            if (urlNotify == null)
            {
                throw new Exception("'urlNotify' is a mandatory field");
            }
            else
                this.urlNotify = urlNotify;
            // locale and the three address and info strings are optional and kept as given.
            this.locale = locale;
            this.billingAddress = billingAddress;
            this.shippingAddress = shippingAddress;
            this.customerInfo = customerInfo;
            // basket is mandatory for this request; a null throws only after all earlier checks
            // have passed.
            if (basket == null)
            {
                throw new Exception("'basket' is a mandatory field");
            }
            else
                this.basket = basket;
            this.kassenzeichen = kassenzeichen;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getKlarnaTransactionUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // Sent as decimal text; amount is not range-checked, so 0 or a negative number is sent
            // as it is.
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            // Optional fields are skipped only when null; an empty string is still sent.
            if (type != null)
            {
                parameters.Add(new RequestEntry { Key = TYPE_REQ, Value = type });
            }
            // urlRedirect and urlNotify are always sent, since the constructor makes sure both are
            // non-null.
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            if (locale != null)
            {
                parameters.Add(new RequestEntry { Key = LOCALE_REQ, Value = locale });
            }
            if (billingAddress != null)
            {
                parameters.Add(new RequestEntry { Key = BILLINGADDRESS_REQ, Value = billingAddress });
            }
            if (shippingAddress != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPINGADDRESS_REQ, Value = shippingAddress });
            }
            if (customerInfo != null)
            {
                parameters.Add(new RequestEntry { Key = CUSTOMERINFO_REQ, Value = customerInfo });
            }
            // basket is sent unconditionally because the constructor guarantees it is non-null.
            parameters.Add(new RequestEntry { Key = BASKET_REQ, Value = basket });
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /// <summary>
        /// Sends the request and reads reference and redirect; a parse failure becomes
        /// PelroFenException.
        /// </summary>
        public KlarnaTransactionResponse execute()
        {
            // Sending errors are not caught here and propagate unwrapped.
            var httpResponse = executeRequest();

            String reference = null;
            String redirect = null;

            try
            {
                reference = JsonTools.getString(httpResponse, REFERENCE_RES);
                // If either read throws, both values are dropped and no response is built from
                // half a reply.
                redirect = JsonTools.getString(httpResponse, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new KlarnaTransactionResponse(reference, redirect);
        }

        /// <summary>
        /// Returns a fixed label with no request data in it.
        /// </summary>
        public override String ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("KlarnaTransaction");
            return stringBuilder.ToString();
        }
    }
}
