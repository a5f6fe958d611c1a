/*
 * Sends a recurring card charge that uses no payment page and returns a reference, a backend
 * transaction ID and a numeric payment result. The constructor checks the required values and the
 * type. addParameters always sends the required values and sends the optional ones only when they
 * are not null. execute reads the three result fields from the JSON reply into a
 * CreditCardRecurringTransactionResponse.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class CreditCardRecurringTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// These are the accepted type values besides null, compared case-sensitively in the
        /// constructor.
        /// </summary>
        public const string SALE_TYPE = "SALE";
        public const string AUTH_TYPE = "AUTH";
        /// <summary>
        /// Public integer constants 0 and 1; the class passes recurring through without comparing
        /// it to them, so any int, or null to leave the entry out, is accepted.
        /// </summary>
        public const int WIEDERKEHRENDE_ZAHLUNG_NEIN = 0;
        public const int WIEDERKEHRENDE_ZAHLUNG_JA = 1;

        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string TYPE_REQ = "type";
        protected const string PKN_REQ = "pkn";
        protected const string RECURRING_REQ = "recurring";
        protected const string URL_NOTIFY_REQ = "urlNotify";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";
        protected const string REFERENCE_RES = "reference";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        /// <summary>
        /// Unlike the payment-page request, urlNotify is optional here and no redirect URL is held.
        /// </summary>
        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string type;
        protected string pkn;
        protected int? recurring;
        protected string urlNotify;
        protected string kassenzeichen;

        /// <summary>
        /// Throws a plain Exception for a null merchantTxId, currency or purpose, or for a type
        /// other than null, SALE_TYPE or AUTH_TYPE; pkn, recurring, urlNotify and kassenzeichen may
        /// be null. Example: type "AUTH" passes, while type "Auth" throws 'type' is unknown.
        /// </summary>
        public CreditCardRecurringTransactionRequest(Project project, string merchantTxId, int amount,
            string currency, string purpose, string type, string pkn, int? recurring, string urlNotify,
            string kassenzeichen) : base(project)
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
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE))
            {
                throw new Exception("'type' is unknown");
            }
            this.type = type;
            this.pkn = pkn;
            this.recurring = recurring;
            this.urlNotify = urlNotify;
            this.kassenzeichen = kassenzeichen;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getCreditCardRecurringTransactionUrl();
        }

        /// <summary>
        /// Required entries come first, then type, pkn, recurring, urlNotify and kassenzeichen,
        /// each only when it is not null; recurring 1 is sent as the string 1, and a null recurring
        /// adds no entry.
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
            if (pkn != null)
            {
                parameters.Add(new RequestEntry { Key = PKN_REQ, Value = pkn });
            }
            if (recurring != null)
            {
                parameters.Add(new RequestEntry { Key = RECURRING_REQ, Value = recurring.ToString() });
            }
            if (urlNotify != null)
            {
                parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            }
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /// <summary>
        /// resultPayment is read with JsonTools.getInt into an int? and the other two fields with
        /// getString. Any exception from these reads becomes a PelroFenException, while
        /// exceptions from executeRequest propagate as thrown.
        /// </summary>
        public ObdeRix.PelroFen.Response.CreditCardRecurringTransactionResponse execute()
        {
            JObject response = this.executeRequest();
            string reference = null;
            string backendTxId = null;
            int? resultPayment = null;
            try
            {
                reference = JsonTools.getString(response, REFERENCE_RES);
                backendTxId = JsonTools.getString(response, BACKEND_TX_ID_RES);
                resultPayment = JsonTools.getInt(response, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.CreditCardRecurringTransactionResponse(reference, backendTxId, resultPayment);
        }

        /// <summary>
        /// Returns only the fixed request name, with no field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("CreditCardRecurringTransaction");
            return result.ToString();
        }
    }
}
