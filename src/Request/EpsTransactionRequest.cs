/*
 * Starts an online-banking transfer at a given bank BIC and returns the transaction reference and
 * the address to send the payer to. Every value except kassenzeichen is required and checked in
 * the constructor. addParameters turns the stored fields into entries for the base request class,
 * and execute reads reference and redirect from the JSON reply.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class EpsTransactionRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string BIC_REQ = "bic";
        protected const string URL_REDIRECT_REQ = "urlRedirect";
        protected const string URL_NOTIFY_REQ = "urlNotify";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";
        protected const string REFERENCE_RES = "reference";
        protected const string REDIRECT_RES = "redirect";

        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string bic;
        protected string urlRedirect;
        protected string urlNotify;
        protected string kassenzeichen;

        /// <summary>
        /// Checks run in argument order and throw a plain Exception at the first null among
        /// merchantTxId, currency, purpose, bic, urlRedirect and urlNotify. amount is stored
        /// without any range check, and empty strings pass.
        /// </summary>
        public EpsTransactionRequest(Project project, string merchantTxId, int amount,
            string currency, string purpose, string bic, string urlRedirect, string urlNotify,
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
            if (bic == null)
            {
                throw new Exception("'bic' is a mandatory field");
            }
            this.bic = bic;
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
            return getProject().getMerchant().getPelroFenUrlProvider().getEpsTransactionUrl();
        }

        /// <summary>
        /// Seven entries are always sent, in the order merchantTxId, amount, currency, purpose,
        /// bic, urlRedirect, urlNotify, with kassenzeichen appended last only when it is set.
        /// Example: amount 999 is sent as the string 999 through int.ToString.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            parameters.Add(new RequestEntry { Key = BIC_REQ, Value = bic });
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /// <summary>
        /// Reads reference and then redirect; the first read that fails skips the second, and its
        /// exception is rethrown as PelroFenException.
        /// </summary>
        public ObdeRix.PelroFen.Response.EpsTransactionResponse execute()
        {
            JObject response = this.executeRequest();
            string reference = null;
            string redirect = null;
            try
            {
                reference = JsonTools.getString(response, REFERENCE_RES);
                redirect = JsonTools.getString(response, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.EpsTransactionResponse(reference, redirect);
        }

        /// <summary>
        /// Returns only the fixed request name, with no field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("EpsTransaction");
            return result.ToString();
        }
    }
}
