/*
 * Sends a transaction request with a redirect URL and a notify URL, and reads a reference and a
 * redirect string from the JSON reply. The constructor checks five required values and stores
 * eight. addParameters sends the required ones without a condition and skips type and
 * kassenzeichen when they are null. execute calls the inherited executeRequest and builds a
 * PaypalTransactionResponse from the two strings.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class PaypalTransactionRequest : PelroFenRequest
    {
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String TYPE_REQ = "type";
        protected const String URL_REDIRECT_REQ = "urlRedirect";
        protected const String URL_NOTIFY_REQ = "urlNotify";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String type;
        protected String urlRedirect;
        protected String urlNotify;
        protected String kassenzeichen;

        /// <summary>
        /// base(project) runs before the checks. merchantTxId, currency, purpose, urlRedirect and
        /// urlNotify must be non-null but may be empty. type and kassenzeichen may be null.
        /// </summary>
        public PaypalTransactionRequest(
                Project project,
                String merchantTxId,
                int amount,
                String currency,
                String purpose,
                String type,
                String urlRedirect,
                String urlNotify,
                String kassenzeichen
        ) : base(project)
        {
            // The checks run in argument order and throw plain System.Exception, so the first null
            // required value decides the message.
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
            this.type = type;
            // urlRedirect is checked only after type has been stored. If both merchantTxId and
            // urlRedirect are null, the message names merchantTxId.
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

        protected override String getRequestUrl()
        {
            return getProject().getMerchant()
                    .getPelroFenUrlProvider()
                    .getPaypalTransactionUrl();
        }

        /// <summary>
        /// Required keys are added without a condition and the two optional keys only when
        /// non-null. The redirect and notify URLs always follow type in the list, whether or not
        /// type was sent.
        /// </summary>
        protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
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

        protected const String REFERENCE_RES = "reference";
        protected const String REDIRECT_RES = "redirect";

        /**
         * Executes this request and calls the backend PelroFen Web Service
         * 
         */
        public PaypalTransactionResponse execute()
        {
            // Failures inside executeRequest propagate as they are, because only the two field
            // reads are wrapped.
            JObject jObject = executeRequest();
            /*
             * reference
             */
            String reference = null;
            /*
             * redirect
             */
            String redirect = null;
            // A failure reading either field is wrapped as PelroFenException, so no response
            // is built with a missing value.
            try
            {
                /*
                 * reference [REQUIRED]
                 */
                reference = PelroFenRequest.JsonTools
                        .getString(jObject, REFERENCE_RES);
                /*
                 * redirect [REQUIRED]
                 */
                redirect = PelroFenRequest.JsonTools
                        .getString(jObject, REDIRECT_RES);
            }
            catch (Exception ex)
            {
                throw new PelroFenException("Error parsing HTTP response", ex);
            }
            return new PaypalTransactionResponse(reference, redirect);
        }
        
        /// <summary>
        /// Returns the fixed label "PaypalTransaction" and leaves out all parameter values.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PaypalTransaction");
            return sb.ToString();
        }
    }
}
