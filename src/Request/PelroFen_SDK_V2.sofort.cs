/*
 * Builds a bank-transfer transaction request whose reply carries a reference and a redirect
 * address. The constructor rejects a null merchantTxId, currency, purpose, urlRedirect or
 * urlNotify. addParameters always sends those five values plus amount, and sends bic only when it
 * is set. getRequestUrl takes the endpoint from the merchant's URL provider, and execute reads the
 * reply into a SofortUwTransactionResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class SofortUwTransactionRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";

        protected const string BIC_REQ = "bic";

        protected const string URL_REDIRECT_REQ = "urlRedirect";

        protected const string URL_NOTIFY_REQ = "urlNotify";

        protected const string REFERENCE_RES = "reference";
        protected const string REDIRECT_RES = "redirect";


        protected string merchantTxId;
        /// <summary>
        /// A plain int, so it is always sent; 0 goes out as "0".
        /// </summary>
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string bic;
        protected string urlRedirect;
        protected string urlNotify;

        /// <summary>
        /// Checks run in argument order and stop at the first null; empty strings pass. bic is the
        /// only optional argument.
        /// </summary>
        public SofortUwTransactionRequest(Project project, string merchantTxId, int amount, string currency, string purpose,
            string bic, string urlRedirect, string urlNotify) : base(project)
        {
            if (merchantTxId == null) throw new Exception("'merchantTxId' is a mandatory field");
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null) throw new Exception("'currency' is a mandatory field");
            this.currency = currency;
            if (purpose == null) throw new Exception("'purpose' is a mandatory field");
            this.purpose = purpose;
            this.bic = bic;
            if (urlRedirect == null) throw new Exception("'urlRedirect' is a mandatory field");
            this.urlRedirect = urlRedirect;
            if (urlNotify == null) throw new Exception("'urlNotify' is a mandatory field");
            this.urlNotify = urlNotify;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getSofortUwTransactionUrl();
        }

        /// <summary>
        /// A null bic is left out; every other entry is always present, in the order of these
        /// calls.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            if (bic != null) parameters.Add(new RequestEntry { Key = BIC_REQ, Value = bic });
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
        }


        /**
        * Execute the transaction request
        * @return SofortUwTransactionReponse object
        * @throws PelroFenException
        */
        public Response.SofortUwTransactionResponse execute()
        {
            // executeRequest is outside the try, so its exceptions pass unchanged. Only failures
            // reading reference or redirect are wrapped in PelroFenException, and then no
            // response object is built.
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
            return new Response.SofortUwTransactionResponse(reference, redirect);
        }

        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.Append("SofortUwTransaction");
            return b.ToString();
        }
    }
}
