/*
 * Builds and sends a recurring credit card charge against a stored card alias. The constructor
 * validates and stores the fields. When execute runs, the base class calls getRequestUrl and
 * addParameters, and execute then reads reference, backendTxId and resultPayment from the verified
 * JSON reply. Optional values left null are not sent, so they also drop out of the request hash
 * that the base class builds.
 */
using System;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Request
{
    public class CreditCardRecurringTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// Only these two exact, case-sensitive strings pass the constructor's type check. Null is
        /// also accepted, and then no type is sent.
        /// </summary>
        public const String SALE_TYPE = "SALE";
        public const String AUTH_TYPE = "AUTH";
        /// <summary>
        /// These are two recurring-flag values for callers. The constructor does not compare
        /// recurring against them and passes any int through, so 1 is sent as "1".
        /// </summary>
        public const int WIEDERKEHRENDE_ZAHLUNG_NEIN = 0;
        public const int WIEDERKEHRENDE_ZAHLUNG_JA = 1;

        /// <summary>
        /// mandatory field
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";

        /// <summary>
        /// mandatory field
        /// </summary>
        protected const String AMOUNT_REQ = "amount";

        /// <summary>
        /// mandatory field
        /// </summary>
        protected const String CURRENCY_REQ = "currency";

        /// <summary>
        /// mandatory field
        /// </summary>
        protected const String PURPOSE_REQ = "purpose";

        /// <summary>
        /// optional field
        /// </summary>
        protected const String TYPE_REQ = "type";

        /// <summary>
        /// mandatory field
        /// </summary>
        protected const String PKN_REQ = "pkn";

        /// <summary>
        /// mandatory field
        /// </summary>
        protected const String RECURRING_REQ = "recurring";

        /// <summary>
        /// mandatory field
        /// </summary>
        protected const String URL_NOTIFY_REQ = "urlNotify";

        /// <summary>
        /// optional field
        /// </summary>
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

        /// <summary>
        /// Keys read from the JSON reply in execute. Any of them may be absent, which leaves the
        /// matching response value null.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String RESULT_PAYMENT_RES = "resultPayment";
        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String type;
        protected String pkn;
        protected int? recurring;
        protected String urlNotify;
        protected String kassenzeichen;

        /// <param name="project"> </param>
        /// <param name="merchantTxId">
        ///         : merchant transaction id </param>
        /// <param name="amount">
        ///         : amount to pay in cent </param>
        /// <param name="currency">
        ///         : currency </param>
        /// <param name="purpose">
        ///         : payment purpose </param>
        /// <param name="type">
        ///         : optional transaction type </param>
        /// <param name="pkn">
        ///         : card alias </param>
        /// <param name="recurring">
        ///         : recurring transaction </param>
        /// <param name="urlNotify">
        ///         : backend notification URL </param>
        /// <param name="kassenzeichen">
        ///         : optional transaction mark </param>
        public CreditCardRecurringTransactionRequest(Project project, String merchantTxId, int amount, String currency,
            String purpose, String type, String pkn, int? recurring, String urlNotify, String kassenzeichen)
            : base(project)
        {

            // Only merchantTxId, currency and purpose are null-checked. pkn, recurring, urlNotify
            // and kassenzeichen are stored as given, and amount takes any int, including zero or
            // negative.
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
            if (type != null)
            {
                // String.Equals here is ordinal and case-sensitive, so "sale" or "Auth" throws
                // before the request object is usable.
                if (!(type.Equals(SALE_TYPE) || type.Equals(AUTH_TYPE)))
                {
                    throw new Exception("'type' is unknown");
                }
            }
            this.type = type;
            this.pkn = pkn;
            this.recurring = recurring;
            this.urlNotify = urlNotify;
            this.kassenzeichen = kassenzeichen;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getCreditCardRecurringTransactionUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            // The order of these Add calls fixes both the body order and the hash seed. The base
            // class concatenates values in list order after merchantId and projectId, so
            // reordering these lines changes the hash.
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = this.merchantTxId });
            // The int is sent as its plain decimal text, e.g. an amount of 1999 goes out as
            // "1999".
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = this.amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = this.currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = this.purpose });
            if (type != null)
            {
                parameters.Add(new RequestEntry { Key = TYPE_REQ, Value = this.type });
            }
            if (pkn != null)
            {
                parameters.Add(new RequestEntry { Key = PKN_REQ, Value = this.pkn });
            }
            // A nullable int that, when set, is sent as its digits, e.g. 1 becomes "1". When it is
            // null the key is left out of both the body and the hash seed.
            if (recurring != null)
            {
                parameters.Add(new RequestEntry { Key = RECURRING_REQ, Value = this.recurring.ToString() });
            }
            if (urlNotify != null)
            {
                parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            }
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = this.kassenzeichen });
            }
        }

        /// <exception cref="PelroFenException"></exception>
        /// <exception cref="PelroFenProtocolException"></exception>
        public CreditCardRecurringTransactionResponse execute()
        {
            // executeRequest has already rejected a non-OK rc and a mismatched response hash, so
            // the parsing below runs only on a verified body.
            JObject response = executeRequest();
            String reference = null;
            String backendTxId = null;
            int? resultPayment = null;
            try
            {
                reference = JsonTools.getString(response, REFERENCE_RES);
                backendTxId = JsonTools.getString(response, BACKEND_TX_ID_RES);
                // resultPayment accepts a JSON integer or a numeric string. Any other type, or a
                // string like "12a", throws and is wrapped below.
                resultPayment = JsonTools.getInt(response, RESULT_PAYMENT_RES);
            }
            catch (Exception ex)
            {
                // A failure on any field becomes one PelroFenException, with the original kept as
                // inner exception.
                throw new PelroFenException("Error parsing HTTP response", ex);
            }
            return new CreditCardRecurringTransactionResponse(reference, backendTxId, resultPayment);
        }

        /// <summary>
        /// to string method.
        /// </summary>
        public override String ToString()
        {
            // This fixed name tags the request and response lines written by the base class log
            // method.
            StringBuilder result = new StringBuilder();
            result.Append("CreditCardRecurringTransaction");
            return result.ToString();
        }
    }
}
