/*
 * Requests a direct debit payment handled through a payment page. No account data is sent; the
 * service answers with reference, mandateReference and redirect values, which are wrapped in a
 * DirectDebitTransactionWithPaymentPageResponse. Unlike DirectDebitTransactionRequest, it requires
 * urlRedirect and urlNotify and adds locale and mobile options. The constructor validates and
 * stores the values; getRequestUrl and addParameters supply the endpoint and the ordered key/value
 * list; execute reads the three strings from the returned JObject.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

/*
 * DirectDebit transaction with payment page request.
 */

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitTransactionWithPaymentPageRequest : PelroFenRequest
    {
        /// <summary>
        /// Allowed values for type; callers can use these instead of literal strings.
        /// </summary>
        public const string SALE_TYPE = "SALE";
        public const string AUTH_TYPE = "AUTH";

        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string TYPE_REQ = "type";
        protected const string LOCALE_REQ = "locale";
        protected const string MOBILE_REQ = "mobile";
        protected const string MANDATE_REFERENCE_REQ = "mandateReference";
        protected const string MANDATE_SIGNED_ON_REQ = "mandateSignedOn";
        protected const string MANDATE_RECEIVER_NAME_REQ = "mandateReceiverName";
        protected const string MANDATE_SEQUENCE_REQ = "mandateSequence";
        protected const string PKN_REQ = "pkn";
        protected const string URL_REDIRECT_REQ = "urlRedirect";
        protected const string URL_NOTIFY_REQ = "urlNotify";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        protected const string REFERENCE_RES = "reference";
        protected const string MANDATE_REFERENCE_RES = "mandateReference";
        protected const string REDIRECT_RES = "redirect";

        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string type;
        protected string locale;
        /// <summary>
        /// Nullable so that an omitted value differs from any number; a value of 1 is sent as "1".
        /// </summary>
        protected int? mobile;
        protected string mandateReference;
        protected string mandateSignedOn;
        protected string mandateReceiverName;
        protected int? mandateSequence;
        protected string pkn;
        protected string urlRedirect;
        protected string urlNotify;
        protected string kassenzeichen;

        /// <summary>
        /// The mandatory values are merchantTxId, currency, purpose, urlRedirect and urlNotify.
        /// Only null is rejected, so empty strings pass. The checks follow parameter order, so with
        /// both purpose and urlRedirect null the purpose message is thrown. Any failed check throws
        /// before the object is returned, so no partly filled instance reaches the caller.
        /// </summary>
        public DirectDebitTransactionWithPaymentPageRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string type,
            string locale, int? mobile, string mandateReference, string mandateSignedOn, string mandateReceiverName, int? mandateSequence, string pkn,
            string urlRedirect, string urlNotify, string kassenzeichen) :
            base(project)
        {
            if (merchantTxId == null) {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null) {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;
            if (purpose == null) {
                throw new Exception("'purpose' is a mandatory field");
            }
            this.purpose = purpose;
            // Exact, case-sensitive match against SALE or AUTH; null is allowed, and then type is
            // not sent.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE)) {
                throw new Exception("'type' is unknown");
            }
            this.type = type;
            this.locale = locale;
            this.mobile = mobile;
            this.mandateReference = mandateReference;
            this.mandateSignedOn = mandateSignedOn;
            this.mandateReceiverName = mandateReceiverName;
            this.mandateSequence = mandateSequence;
            this.pkn = pkn;
            // The two URLs are checked only after the optional values are stored; a null here
            // still aborts construction.
            if (urlRedirect == null) {
                throw new Exception("'urlRedirect' is a mandatory field");
            }
            this.urlRedirect = urlRedirect;
            if (urlNotify == null) {
                throw new Exception("'urlNotify' is a mandatory field");
            }
            this.urlNotify = urlNotify;
            this.kassenzeichen = kassenzeichen;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitTransactionWithPaymentPageUrl();
        }

        /// <summary>
        /// merchantTxId, amount, currency, purpose, urlRedirect and urlNotify are always sent; the
        /// rest only when not null. Both URLs come after pkn, so the list order follows the
        /// constant declarations.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            if (type != null) {
                parameters.Add(new RequestEntry { Key = TYPE_REQ, Value = type });
            }
            if (locale != null) {
                parameters.Add(new RequestEntry { Key = LOCALE_REQ, Value = locale });
            }
            if (mobile != null) {
                parameters.Add(new RequestEntry { Key = MOBILE_REQ, Value = mobile.ToString() });
            }
            if (mandateReference != null) {
                parameters.Add(new RequestEntry { Key = MANDATE_REFERENCE_REQ, Value = mandateReference });
            }
            if (mandateSignedOn != null) {
                parameters.Add(new RequestEntry { Key = MANDATE_SIGNED_ON_REQ, Value = mandateSignedOn });
            }
            if (mandateReceiverName != null) {
                parameters.Add(new RequestEntry { Key = MANDATE_RECEIVER_NAME_REQ, Value = mandateReceiverName });
            }
            if (mandateSequence != null) {
                parameters.Add(new RequestEntry { Key = MANDATE_SEQUENCE_REQ, Value = mandateSequence.ToString() });
            }
            if (pkn != null) {
                parameters.Add(new RequestEntry { Key = PKN_REQ, Value = pkn });
            }
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            if (kassenzeichen != null) {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        public DirectDebitTransactionWithPaymentPageResponse execute()
        {
            // executeRequest returns the parsed JObject; errors while reading its fields below are
            // wrapped as PelroFenException.
            JObject response = executeRequest();

            // All three results are strings; no numeric field such as resultPayment is read for
            // this request.
            string reference = null, mandateReference = null, redirect = null;

            try {
                reference = JsonTools.getString(response, REFERENCE_RES);
                mandateReference = JsonTools.getString(response, MANDATE_REFERENCE_RES);
                redirect = JsonTools.getString(response, REDIRECT_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // The argument order reference, mandateReference, redirect must match the response
            // constructor.
            return new DirectDebitTransactionWithPaymentPageResponse(reference, mandateReference, redirect);
        }

        /// <summary>
        /// Returns only the fixed request name.
        /// </summary>
        public override String ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append("DirectDebitTransactionWithPaymentPage");
            return sb.ToString();
        }
    }
}
