/*
 * Sends a transaction request with a redirect URL, a notify URL and an optional bic, and reads a
 * reference and a redirect string from the JSON reply. The constructor checks five required
 * strings for null. addParameters writes the fields as key/value entries and skips bic only when
 * it is null. execute calls the inherited executeRequest and wraps the two strings in a
 * SofortUwTransactionResponse.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class SofortUwTransactionRequest : PelroFenRequest
    {
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String BIC_REQ = "bic";
        protected const String URL_REDIRECT_REQ = "urlRedirect";
        protected const String URL_NOTIFY_REQ = "urlNotify";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String bic;
        protected String urlRedirect;
        protected String urlNotify;

        /// <summary>
        /// base(project) runs first. Of the seven values after project, only bic may be null,
        /// amount cannot be null, and the five required strings are checked for null only, so empty
        /// strings pass.
        /// </summary>
        public SofortUwTransactionRequest(
                Project project,
                String merchantTxId,
                int amount,
                String currency,
                String purpose,
                String bic,
                String urlRedirect,
                String urlNotify
        ) : base(project)
        {
            // The checks throw plain System.Exception in argument order, so the first null
            // required value is the one reported.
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
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant()
                    .getPelroFenUrlProvider()
                    .getSofortUwTransactionUrl();
        }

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
            // bic is the only optional key here. When it is null, the list goes straight from
            // purpose to urlRedirect.
            if (bic != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = BIC_REQ,
                    Value = bic
                });
            }
            // Both URLs are always sent. The constructor has already rejected null for them, so no
            // test is needed here.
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
        }

        protected const String REFERENCE_RES = "reference";
        protected const String REDIRECT_RES = "redirect";

        /**
         * Executes this request and calls the backend PelroFen Web Service
         * 
         */
        public SofortUwTransactionResponse execute()
        {
            // Only the two field reads are wrapped below. An exception from executeRequest reaches
            // the caller as it was thrown.
            JObject jObject = executeRequest();
            /*
             * reference
             */
            String reference = null;
            /*
             * redirect
             */
            String redirect = null;
            // Both fields must be readable. Any exception while reading them becomes
            // PelroFenException with the cause kept as the inner exception.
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
            return new SofortUwTransactionResponse(reference, redirect);
        }
        
        /// <summary>
        /// Returns the fixed label "SofortUwTransaction" without any field values.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SofortUwTransaction");
            return sb.ToString();
        }
    }
}
