/*
 * Starts a direct-debit payment that the payer completes on a hosted payment page. The constructor
 * checks the required arguments and stores every value in protected fields. getRequestUrl and
 * addParameters are overrides that give the base request class the endpoint and a key/value list
 * built from those fields. execute calls executeRequest, then reads reference, mandate reference
 * and redirect from the returned JSON object into a response object. The shown class has no
 * setters, so a request is fully described once the constructor returns.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitTransactionWithPaymentPageRequest : PelroFenRequest
    {
        /// <summary>
        /// These are the only values accepted for type besides null; the constructor compares them
        /// case-sensitively, so "sale" is rejected.
        /// </summary>
        public const String SALE_TYPE = "SALE";
        public const String AUTH_TYPE = "AUTH";

        /// <summary>
        /// The _REQ keys name request entries and the _RES keys name fields read from the JSON
        /// reply; MANDATE_REFERENCE_REQ and MANDATE_REFERENCE_RES hold the same key in both
        /// directions.
        /// </summary>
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

        /// <summary>
        /// These hold the request values from construction until addParameters reads them; a
        /// nullable or reference field left null is left out of the parameters, while amount is an
        /// int and so is always sent.
        /// </summary>
        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string type;
        protected string locale;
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
        /// Throws a plain Exception when merchantTxId, currency, purpose, urlRedirect or urlNotify
        /// is null, or when type is not null, SALE_TYPE or AUTH_TYPE. The checks run in argument
        /// order, so with both currency and urlNotify null the message names currency. Empty
        /// strings pass every check, and amount is stored as given, including 0 or a negative
        /// value.
        /// </summary>
        public DirectDebitTransactionWithPaymentPageRequest(Project project, string merchantTxId,
            int amount, string currency, string purpose, string type, string locale, int? mobile,
            string mandateReference, string mandateSignedOn, string mandateReceiverName, int? mandateSequence,
            string pkn, string urlRedirect, string urlNotify, string kassenzeichen) : base(project)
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
            // A null type passes and leaves the entry out; "AUTH" passes; "auth" throws 'type' is
            // unknown.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE))
            {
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
            this.kassenzeichen = kassenzeichen;
        }

        /// <summary>
        /// The endpoint comes from the merchant's URL provider, reached through the project given
        /// to the base constructor.
        /// </summary>
        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitTransactionWithPaymentPageUrl();
        }

        /// <summary>
        /// Appends the mandatory entries every time and each optional entry only when its field is
        /// not null, in the fixed order below. Example: amount 1050 and mobile 1 give the entries
        /// amount=1050 and mobile=1, while a null locale adds no locale entry at all rather than an
        /// empty value.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            if (type != null)
            {
                parameters.Add(new RequestEntry { Key = TYPE_REQ, Value = type });
            }
            if (locale != null)
            {
                parameters.Add(new RequestEntry { Key = LOCALE_REQ, Value = locale });
            }
            if (mobile != null)
            {
                // A Nullable<int> holding 0 gives "0" from ToString; the null check above stops a
                // null mobile from becoming an empty-string entry.
                parameters.Add(new RequestEntry { Key = MOBILE_REQ, Value = mobile.ToString() });
            }
            if (mandateReference != null)
            {
                parameters.Add(new RequestEntry { Key = MANDATE_REFERENCE_REQ, Value = mandateReference });
            }
            if (mandateSignedOn != null)
            {
                parameters.Add(new RequestEntry { Key = MANDATE_SIGNED_ON_REQ, Value = mandateSignedOn });
            }
            if (mandateReceiverName != null)
            {
                parameters.Add(new RequestEntry { Key = MANDATE_RECEIVER_NAME_REQ, Value = mandateReceiverName });
            }
            if (mandateSequence != null)
            {
                parameters.Add(new RequestEntry { Key = MANDATE_SEQUENCE_REQ, Value = mandateSequence.ToString() });
            }
            if (pkn != null)
            {
                parameters.Add(new RequestEntry { Key = PKN_REQ, Value = pkn });
            }
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /// <summary>
        /// executeRequest runs outside the try, so its failures reach the caller unchanged; only
        /// exceptions raised while reading the three fields are wrapped in PelroFenException,
        /// with the original kept as the inner exception.
        /// </summary>
        public ObdeRix.PelroFen.Response.DirectDebitTransactionWithPaymentPageResponse execute()
        {
            JObject response = this.executeRequest();
            string reference = null;
            string mandateReference = null;
            string redirect = null;
            try
            {
                reference = JsonTools.getString(response, REFERENCE_RES);
                mandateReference = JsonTools.getString(response, MANDATE_REFERENCE_RES);
                redirect = JsonTools.getString(response, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            // The three strings are passed on exactly as JsonTools.getString returned them.
            return new ObdeRix.PelroFen.Response.DirectDebitTransactionWithPaymentPageResponse(reference, mandateReference, redirect);
        }

        /// <summary>
        /// Returns only the fixed request name, with no field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("DirectDebitTransactionWithPaymentPage");
            return result.ToString();
        }
    }
}
