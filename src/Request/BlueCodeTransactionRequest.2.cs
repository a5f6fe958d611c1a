/*
 * Starts a BlueCode payment. The constructor checks and stores the order data, and addParameters
 * turns it into key/value entries. getRequestUrl picks the endpoint through the project's merchant
 * settings. execute sends the request via the inherited executeRequest and wraps the reply's
 * reference and redirect values in a BlueCodeTransactionResponse. Unlike the refund request,
 * purpose is mandatory here, and no amount or status is read back.
 */
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class BlueCodeTransactionRequest : PelroFenRequest
    {
        public const int WIEDERKEHRENDE_ZAHLUNG_NEIN = 0;
        public const int WIEDERKEHRENDE_ZAHLUNG_JA = 1;

        // request:
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string URL_REDIRECT_REQ = "urlRedirect";
        protected const string URL_NOTIFY_REQ = "urlNotify";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        // response:
        protected const string REFERENCE_RES = "reference";
        protected const string REDIRECT_RES = "redirect";

        // request:
        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string urlRedirect;
        protected string urlNotify;
        protected string kassenzeichen;


        /// <summary>
        /// The base constructor runs first. Then a null merchantTxId, currency, purpose,
        /// urlRedirect or urlNotify is rejected, checked in that order, so the message names the
        /// first null one. Empty strings pass, and only kassenzeichen may be null.
        /// </summary>
        public BlueCodeTransactionRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string urlRedirect, string urlNotify, string kassenzeichen)
            : base(project)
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

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getBlueCodeTransactionUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // Digits only: an amount of 499 is sent as "499".
            parameters.Add(new RequestEntry() { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry() { Key = PURPOSE_REQ, Value = purpose });
            parameters.Add(new RequestEntry() { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry() { Key = URL_NOTIFY_REQ, Value = urlNotify });
            // The list ends up with six entries, or seven when kassenzeichen is set. A null value
            // is left out, not sent empty.
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry() { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        public BlueCodeTransactionResponse execute()
        {

            // Exceptions thrown by executeRequest itself are not caught here and reach the caller
            // as they are.
            JObject res = executeRequest();

            string reference = null;
            string redirect = null;


            try
            {
                reference = JsonTools.getString(res, REFERENCE_RES);
                redirect = JsonTools.getString(res, REDIRECT_RES);
            }
            catch (Exception e)
            {
                // A failure reading either field becomes a PelroFenException that carries the
                // original as its inner exception, so no half-filled response is returned.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new BlueCodeTransactionResponse(reference, redirect);
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            // Fixed text; no request values are included.
            str.Append("BlueCodeTransaction");
            return str.ToString();
        }
    }
}
