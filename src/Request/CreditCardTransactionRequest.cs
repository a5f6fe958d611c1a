/*
 * Builds and sends a card payment request. The constructor throws if merchantTxId, currency,
 * purpose, urlRedirect or urlNotify is null, or if type is set to anything other than SALE or
 * AUTH. It then stores every argument in a protected field. getRequestUrl and addParameters supply
 * the target address and the form fields for the request logic inherited from PelroFenRequest.
 * execute sends the request and reads the reference and redirect values from the JSON reply into a
 * CreditCardTransactionResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Holds one card payment's values, which are set once in the constructor; no shown member
    /// changes them afterwards.
    /// </summary>
    public class CreditCardTransactionRequest : PelroFenRequest
    {

        /// <summary>
        /// Intended values for the nullable mobile and recurring arguments; the constructor does
        /// not check them, so any int passes through and is sent as its decimal text.
        /// </summary>
        public const int BEZAHLSEITE_FUER_MOBILE_BROWSER_OPTIMIERT_NEIN = 0;
        public const int BEZAHLSEITE_FUER_MOBILE_BROWSER_OPTIMIERT_JA = 1;
        public const int WIEDERKEHRENDE_ZAHLUNG_NEIN = 0;
        public const int WIEDERKEHRENDE_ZAHLUNG_JA = 1;

        /// <summary>
        /// The only non-null type values the constructor accepts; string Equals compares exactly
        /// and case-sensitively, so "sale" is rejected.
        /// </summary>
        public const string SALE_TYPE = "SALE";
        public const string AUTH_TYPE = "AUTH";

        /// <summary>
        /// Form keys for outgoing parameters; the *_RES constants below are keys read from the JSON
        /// reply instead.
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String TYPE_REQ = "type";
        protected const String LOCALE_REQ = "locale";

        protected const String MOBILE_REQ = "mobile";
        protected const String PKN_REQ = "pkn";          
        protected const String RECURRING_REQ = "recurring";
        protected const String URL_REDIRECT_REQ = "urlRedirect";
        protected const String URL_NOTIFY_REQ = "urlNotify";

        /// <summary>
        /// Optional address keys; each is sent only when its field is non-null.
        /// </summary>
        protected const String TDS2_ADDRESS = "tds2Address";
        protected const String TDS2_POSTCODE = "tds2Postcode";
        protected const String TDS2_CITY = "tds2City";
        protected const String TDS2_COUNTRY = "tds2Country";
        protected const String TDS2_OPTIONAL = "tds2Optional";

        protected const String KASSENZEICHEN_REQ = "kassenzeichen";
	
		protected const String REFERENCE_RES = "reference";
        protected const String REDIRECT_RES = "redirect";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String type;
        protected String locale;
        /// <summary>
        /// Nullable so that "not given" differs from 0; a null value leaves the parameter out
        /// entirely.
        /// </summary>
        protected int? mobile;
        protected String pkn;
        protected int? recurring;
        protected String urlRedirect;
        protected String urlNotify;
        protected String tds2Address;
        protected String tds2Postcode;
        protected String tds2City;
        protected String tds2Country;
        protected String tds2Optional;
        protected String kassenzeichen;
	
		/**
		 * Construct a new CreditCardTransactionRequest with all possible parameters
		 */
		public CreditCardTransactionRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String type, String locale, int? mobile, String pkn, int? recurring, String urlRedirect, String urlNotify, String tds2Address, String tds2Postcode, String tds2City, String tds2Country, String tds2Optional, String kassenzeichen 
	    ) : base(project) {

            // Checks run in argument order and stop at the first null, so with both merchantTxId
            // and currency null only the merchantTxId message is seen; these are plain Exceptions,
            // not PelroFenException.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;

            // amount is a plain int with no range check, so zero or negative values are stored and
            // sent unchanged.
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

            // A null type is allowed and simply not sent; any other value must equal SALE or AUTH
            // or construction fails.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE)) {
                throw new Exception("'type' is unknown");
            }
            this.type = type;
            // These are stored without checks; empty strings are kept and sent, since only null
            // suppresses a parameter.
            this.locale = locale;
            this.mobile = mobile;
            this.pkn = pkn;
            this.recurring = recurring;

            // Both URLs are checked for null only, not for format.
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

            this.tds2Address = tds2Address;
            this.tds2Postcode = tds2Postcode;
            this.tds2City = tds2City;
            this.tds2Country = tds2Country;
            this.tds2Optional = tds2Optional;

            this.kassenzeichen = kassenzeichen;
	    }

	    /// <summary>
	    /// Returns only the operation name and no field values.
	    /// </summary>
	    public override String ToString() 
	    {
		    StringBuilder sb = new StringBuilder();
		    sb.Append("CreditCardTransaction");
		    return sb.ToString();
	    }

        protected override string getRequestUrl()
        {
            // The address comes from the merchant's URL provider, reached through the project
            // handed to the base constructor.
            return getProject().getMerchant().getPelroFenUrlProvider().getCreditCardTransactionUrl();
        }

        protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            // Mandatory values are added first and unconditionally; amount + "" turns the int into
            // decimal text, so 1999 is sent as "1999".
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = AMOUNT_REQ, Value = amount + "" });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = PURPOSE_REQ, Value = purpose });

            // Each optional value is added only when non-null, so with every optional argument
            // null the list ends up with exactly the six mandatory entries.
            if (type != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = TYPE_REQ, Value = type });
            }

            if (locale != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = LOCALE_REQ, Value = locale });
            }

            if (mobile != null)
            {
                // Concatenating a non-null int? gives its digits, so a mobile of 1 is sent as "1".
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = MOBILE_REQ, Value = mobile + "" });
            }

            if (pkn != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = PKN_REQ, Value = pkn });
            }

            if (recurring != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = RECURRING_REQ, Value = recurring + "" });
            }

            // The two URLs follow the optional payment values; entry order matches the order of
            // these Add calls.
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = URL_NOTIFY_REQ, Value = urlNotify });


            if (tds2Address != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = TDS2_ADDRESS, Value = tds2Address });
            }
            if (tds2Postcode != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = TDS2_POSTCODE, Value = tds2Postcode });
            }
            if (tds2City != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = TDS2_CITY, Value = tds2City });
            }
            if (tds2Country != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = TDS2_COUNTRY, Value = tds2Country });
            }
            if (tds2Optional != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = TDS2_OPTIONAL, Value = tds2Optional });
            }

            if (kassenzeichen != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /**
         * Executes the CreditCardTransaction-Request and returns the parsed response.
         *
         * @throws PelroFenException if the response could not be parsed
         */
        public CreditCardTransactionResponse execute()
        {
            // executeRequest runs outside the try block, so failures while sending reach the
            // caller unwrapped; only errors while reading the reply become PelroFenException.
            Newtonsoft.Json.Linq.JObject jobj = executeRequest();
            string reference = null;
            string redirect = null;
            try
            {
                // Both values are passed on exactly as getString returns them; the response object
                // is built only if both reads finish without throwing.
                reference = PelroFenRequest.JsonTools.getString(jobj, REFERENCE_RES);
                redirect = PelroFenRequest.JsonTools.getString(jobj, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new CreditCardTransactionResponse(reference, redirect);
        }
    }
}
