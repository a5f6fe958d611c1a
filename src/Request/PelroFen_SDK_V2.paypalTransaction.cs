/*
 * Builds a transaction request whose reply carries a reference and a redirect address. The
 * constructor rejects a null merchantTxId, currency, purpose, urlRedirect or urlNotify.
 * addParameters always sends those five values plus amount, and sends type and kassenzeichen only
 * when set. getRequestUrl asks the merchant's URL provider for this request's endpoint, and
 * execute reads the two reply values into a PaypalTransactionResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class PaypalTransactionRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";

        protected const string TYPE_REQ = "type";

        protected const string URL_REDIRECT_REQ = "urlRedirect";

        protected const string URL_NOTIFY_REQ = "urlNotify";

        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        protected const string REFERENCE_RES = "reference";
        protected const string REDIRECT_RES = "redirect";

        protected string merchantTxId;
        /// <summary>
        /// A plain int, so it is always sent as given; 0 goes out as "0".
        /// </summary>
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string type;
        protected string urlRedirect;
        protected string urlNotify;
        protected string kassenzeichen;
        /// <summary>
        /// Checks run in argument order and stop at the first null; empty strings pass. type and
        /// kassenzeichen may be null.
        /// </summary>
        public PaypalTransactionRequest(Project project, string merchantTxId, int amount, string currency, string purpose, 
            string type, string urlRedirect, string urlNotify, string kassenzeichen) : base(project)
        {
            if (merchantTxId == null) throw new Exception("'merchantTxId' is a mandatory field");
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null) throw new Exception("'currency' is a mandatory field");
            this.currency = currency;
            if (purpose == null) throw new Exception("'purpose' is a mandatory field");
            this.purpose = purpose;
            this.type = type;
            if (urlRedirect == null) throw new Exception("'urlRedirect' is a mandatory field");
            this.urlRedirect = urlRedirect;
            if (urlNotify == null) throw new Exception("'urlNotify' is a mandatory field");
            this.urlNotify = urlNotify;
            this.kassenzeichen = kassenzeichen;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getPaypalTransactionUrl();
        }

        /// <summary>
        /// Entry order follows the Add calls. A null type or kassenzeichen is omitted rather than
        /// sent empty.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            if (type != null) parameters.Add(new RequestEntry { Key = TYPE_REQ, Value = type });
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            if (kassenzeichen != null) parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
        }

        /**
         * Execute the transaction request
         * @return PayPalTransactionResponse object
         * @throws PelroFenException
         */
        public Response.PaypalTransactionResponse execute()
        {
            // executeRequest sits outside the try, so its exceptions are not wrapped. Only
            // failures while reading reference or redirect become a PelroFenException, which
            // keeps the original as its inner exception.
            Newtonsoft.Json.Linq.JObject jsonObject = executeRequest();

            string reference = null;
            string redirect = null;

            try
            {
                reference = JsonTools.getString(jsonObject, REFERENCE_RES);
                redirect = JsonTools.getString(jsonObject, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new Response.PaypalTransactionResponse(reference, redirect);
        }
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.Append("PaypalTransaction");
            return b.ToString();
        }
    }
}
