/*
 * Starts a Maestro card payment. The constructor validates and stores the payment data.
 * getRequestUrl names the transaction endpoint, and addParameters turns the fields into form
 * entries, leaving out every optional value that is null. execute runs the inherited
 * executeRequest and reads reference and redirect from the JSON answer into a
 * MaestroTransactionResponse. Fields are set once in the constructor and only read afterwards.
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
    public class MaestroTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// The public constants let callers pass a type value the constructor accepts; any other
        /// non-null string is rejected.
        /// </summary>
        public const String SALE_TYPE = "SALE";
        public const String AUTH_TYPE = "AUTH";

        /// <summary>
        /// Predefined values for the mobile argument. The constructor does not restrict mobile to
        /// them, so any int or null is accepted and sent as is.
        /// </summary>
        public const int BEZAHLSEITE_FUER_MOBILE_BROWSER_OPTIMIERT_NEIN = 0;
        public const int BEZAHLSEITE_FUER_MOBILE_BROWSER_OPTIMIERT_JA = 1;

        /// <summary>
        /// These are the form keys written by addParameters; each is used through its constant
        /// there.
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String TYPE_REQ = "type";
        protected const String LOCALE_REQ = "locale";
        protected const String MOBILE_REQ = "mobile";
        protected const String URL_REDIRECT_REQ = "urlRedirect";
        protected const String URL_NOTIFY_REQ = "urlNotify";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

        protected const String REFERENCE_RES = "reference";
        protected const String REDIRECT_RES = "redirect";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String type;
        protected String locale;
        protected int? mobile;
        protected String urlRedirect;
        protected String urlNotify;
        protected String kassenzeichen;

        /// <summary>
        /// merchantTxId, currency, purpose, urlRedirect and urlNotify are mandatory. They are
        /// checked in parameter order, so the first null one throws a plain Exception and stops
        /// construction. type, locale, mobile and kassenzeichen are optional. amount is kept
        /// without a range check.
        /// </summary>
        public MaestroTransactionRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String type, String locale, int? mobile, String urlRedirect, String urlNotify, String kassenzeichen) : base(project)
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
            // A null type is allowed and means no type entry is sent. Otherwise only the exact
            // strings "SALE" or "AUTH" pass, because String.Equals is case-sensitive.
            if(type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE)) {
                throw new Exception("'type' is unknown");
            }
            this.type = type;
            this.locale = locale;
            this.mobile = mobile;
            if(urlRedirect == null) {
                throw new Exception("'urlRedirect' is a mandatory field");
            }
            this.urlRedirect = urlRedirect;
            if(urlNotify == null) {
                throw new Exception("'urlNotify' is a mandatory field");
            }
            this.urlNotify = urlNotify;
            this.kassenzeichen = kassenzeichen;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getMaestroTransactionUrl();
        }

        /// <summary>
        /// Entries are added in a fixed order. locale, mobile, type and kassenzeichen are skipped
        /// when null. mobile.ToString() on a non-null int? yields its digits, so 1 becomes "1".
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
            if(locale != null) {
                parameters.Add(new RequestEntry(){Key = LOCALE_REQ, Value = locale});
            }
            if(mobile != null) {
                parameters.Add(new RequestEntry(){Key = MOBILE_REQ, Value = mobile.ToString()});
            }
            parameters.Add(new RequestEntry(){Key = URL_REDIRECT_REQ, Value = urlRedirect});
            parameters.Add(new RequestEntry(){Key = URL_NOTIFY_REQ, Value = urlNotify});
            if(kassenzeichen != null) {
                parameters.Add(new RequestEntry(){Key = KASSENZEICHEN_REQ, Value = kassenzeichen});
            }
        }

        /// <summary>
        /// executeRequest sits outside the try, so its exceptions reach the caller unchanged.
        /// Parsing failures for reference or redirect are wrapped in PelroFenException with the cause
        /// kept.
        /// </summary>
        public MaestroTransactionResponse execute()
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

            return new MaestroTransactionResponse( reference, redirect);
        }

        /// <summary>
        /// Only the fixed request name is returned; field values are not included.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MaestroTransaction");

            return sb.ToString();
        }
    }

}
