/*
 * Starts an EPS payment and returns the transaction reference and redirect target from the
 * verified reply. The constructor checks that every field except kassenzeichen is non-null, and
 * addParameters emits the fields in a fixed order. The base class hashes the values in the order
 * they are added, so the order of the Add calls determines the hash sent to the server.
 */
using System;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Request
{
    public class EpsTransactionRequest : PelroFenRequest
    {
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
        /// mandatory field
        /// </summary>
        protected const String BIC_REQ = "bic";

        /// <summary>
        /// mandatory field
        /// </summary>
        protected const String URL_REDIRECT_REQ = "urlRedirect";

        /// <summary>
        /// mandatory field
        /// </summary>
        protected const String URL_NOTIFY_REQ = "urlNotify";

        /// <summary>
        /// optional field
        /// </summary>
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

        /// <summary>
        /// Reply keys read in execute. Either may be missing, in which case execute passes null for
        /// it.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String REDIRECT_RES = "redirect";
        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String bic;
        protected String urlRedirect;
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
        /// <param name="bic">
        ///         : issuer bic </param>
        /// <param name="urlRedirect">
        ///         : customer redirect URL </param>
        /// <param name="urlNotify">
        ///         : backend notification URl </param>
        /// <param name="kassenzeichen">
        ///         : payment code </param>
        public EpsTransactionRequest(Project project, String merchantTxId, int amount, String currency,
            String purpose, String bic, String urlRedirect, String urlNotify, String kassenzeichen)
            : base(project)
        {

            // Checks run in declaration order and stop at the first null, so a call missing both
            // currency and bic reports only currency.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            // amount is any int with no range check, so zero or negative values reach the server
            // unchanged.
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
            // kassenzeichen is the only field allowed to be null. When it is null, it is omitted
            // from both the body and the hash seed.
            this.kassenzeichen = kassenzeichen;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getEpsTransactionUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            // These seven values are always sent in this order, after merchantId and projectId.
            // The seed is therefore merchantId, projectId, merchantTxId, amount, currency,
            // purpose, bic, urlRedirect, urlNotify, with no separators.
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = this.merchantTxId });
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = this.amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = this.currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = this.purpose });
            parameters.Add(new RequestEntry { Key = BIC_REQ, Value = this.bic });
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = this.urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = this.urlNotify });
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = this.kassenzeichen });
            }
        }

        /// <exception cref="PelroFenException"></exception>
        /// <exception cref="PelroFenProtocolException"></exception>
        public EpsTransactionResponse execute()
        {
            // Returning from executeRequest means rc was OK and the response hash matched the
            // body.
            JObject response = executeRequest();
            String reference = null;
            String redirect = null;
            try
            {
                reference = JsonTools.getString(response, REFERENCE_RES);
                redirect = JsonTools.getString(response, REDIRECT_RES);
            }
            catch (Exception ex)
            {
                // Any type error in either field is wrapped with the original as inner exception.
                throw new PelroFenException("Error parsing HTTP response", ex);
            }
            return new EpsTransactionResponse(reference, redirect);
        }

        /// <summary>
        /// to string method.
        /// </summary>
        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("EpsTransaction");
            return result.ToString();
        }
    }
}
