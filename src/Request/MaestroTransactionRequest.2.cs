/*
 * Starts a Maestro transaction and returns the reference and redirect from the reply. The
 * constructor enforces five mandatory strings and, when type is given, restricts it to SALE_TYPE
 * or AUTH_TYPE. locale, mobile and kassenzeichen are optional. addParameters emits the mandatory
 * entries plus each optional one that is set, in a fixed order. execute sends them through the
 * inherited executeRequest and builds a MaestroTransactionResponse. The endpoint comes from
 * getMaestroTransactionUrl.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Returns a <code>request</code> for the Maestro transaction.
    /// </summary>
    public class MaestroTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// Only these two values pass the type check in the constructor. The comparison is exact,
        /// so "sale" is rejected.
        /// </summary>
        public const string SALE_TYPE = "SALE";
        public const string AUTH_TYPE = "AUTH";

        /// <summary>
        /// Public values for mobile. The constructor accepts any int? for mobile and does not
        /// compare it with these two.
        /// </summary>
        public const int BEZAHLSEITE_FUER_MOBILE_BROWSER_OPTIMIERT_NEIN = 0;
        public const int BEZAHLSEITE_FUER_MOBILE_BROWSER_OPTIMIERT_JA = 1;

        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string TYPE_REQ = "type";
        protected const string LOCALE_REQ = "locale";
        protected const string MOBILE_REQ = "mobile";
        protected const string URL_REDIRECT_REQ = "urlRedirect";
        protected const string URL_NOTIFY_REQ = "urlNotify";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        protected const string REFERENCE_RES = "reference";
        protected const string REDIRECT_RES = "redirect";

        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string type;
        protected string locale;
        /// <summary>
        /// Nullable, so that no mobile entry is sent when it is null.
        /// </summary>
        protected int? mobile;
        protected string urlRedirect;
        protected string urlNotify;
        protected string kassenzeichen;

        /// <summary>
        /// Checks run in the order merchantTxId, currency, purpose, type, urlRedirect, urlNotify.
        /// Because the type check sits between purpose and urlRedirect, an unknown type together
        /// with a null urlRedirect gives "'type' is unknown".
        /// </summary>
        public MaestroTransactionRequest(Project project,
                                          string merchantTxId,
                                          int amount,
                                          string currency,
                                          string purpose,
                                          string type,
                                          string locale,
                                          int? mobile,
                                          string urlRedirect,
                                          string urlNotify,
                                          string kassenzeichen) : base(project)
        {
            if (merchantTxId == null)
            {
                throw new Exception("'" + MERCHANT_TX_ID_REQ + "' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null)
            {
                throw new Exception("'" + CURRENCY_REQ + "' is a mandatory field");
            }
            this.currency = currency;
            if (purpose == null)
            {
                throw new Exception("'" + PURPOSE_REQ + "' is a mandatory field");
            }
            this.purpose = purpose;
            // A null type skips both Equals calls and is accepted. Any other string except exactly
            // "SALE" or "AUTH" throws.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE))
            {
                throw new Exception("'" + TYPE_REQ + "' is unknown");
            }
            this.type = type;
            this.locale = locale;
            this.mobile = mobile;
            if (urlRedirect == null)
            {
                throw new Exception("'" + URL_REDIRECT_REQ + "' is a mandatory field");
            }
            this.urlRedirect = urlRedirect;
            if (urlNotify == null)
            {
                throw new Exception("'" + URL_NOTIFY_REQ + "' is a mandatory field");
            }
            this.urlNotify = urlNotify;
            this.kassenzeichen = kassenzeichen;
        }

        override protected string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getMaestroTransactionUrl();
        }

        /// <summary>
        /// Mandatory and optional entries interleave: type, locale and mobile sit between purpose
        /// and urlRedirect, and kassenzeichen comes last. With only the required values the list
        /// has six entries, and with every optional value set it has ten.
        /// </summary>
        override protected void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry()
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            });
            parameters.Add(new RequestEntry()
            {
                Key = AMOUNT_REQ,
                Value = amount.ToString()
            });
            parameters.Add(new RequestEntry()
            {
                Key = CURRENCY_REQ,
                Value = currency
            });
            parameters.Add(new RequestEntry()
            {
                Key = PURPOSE_REQ,
                Value = purpose
            });
            if (type != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = TYPE_REQ,
                    Value = type
                });
            }
            if (locale != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = LOCALE_REQ,
                    Value = locale
                });
            }
            // ToString on an int? that has a value gives its digits, so
            // BEZAHLSEITE_FUER_MOBILE_BROWSER_OPTIMIERT_JA is sent as "1".
            if (mobile != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = MOBILE_REQ,
                    Value = mobile.ToString()
                });
            }
            parameters.Add(new RequestEntry()
            {
                Key = URL_REDIRECT_REQ,
                Value = urlRedirect
            });
            parameters.Add(new RequestEntry()
            {
                Key = URL_NOTIFY_REQ,
                Value = urlNotify
            });
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = KASSENZEICHEN_REQ,
                    Value = kassenzeichen
                });
            }
        }

        public ObdeRix.PelroFen.Response.MaestroTransactionResponse execute()
        {
            JObject output = this.executeRequest();
            string reference = default(string);
            string redirect = default(string);
            try
            {
                // Both keys are read with getString here, whereas IdealPaymentRequest reads the
                // same keys with getMandString.
                reference = JsonTools.getString(output, REFERENCE_RES);
                redirect = JsonTools.getString(output, REDIRECT_RES);
            }
            catch (Exception e)
            {
                // Parsing failures are wrapped in PelroFenException with the cause attached.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.MaestroTransactionResponse(
                    reference,
                    redirect);
        }

        /// <summary>
        /// Returns only the fixed label "MaestroTransaction".
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            output.Append("MaestroTransaction");
            return output.ToString();
        }
    }
}
