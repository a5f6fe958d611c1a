/*
 * Starts an iDEAL payment. The caller supplies the transaction id, amount, currency, purpose,
 * issuer, redirect and notify URLs, and an optional kassenzeichen, and gets back the reference and
 * redirect that the reply carries. The constructor rejects null for every string except
 * kassenzeichen. addParameters turns the stored values into request entries, and execute sends
 * them through the inherited executeRequest and reads the reply. The endpoint comes from
 * getIdealPaymentUrl on the merchant's URL provider.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Returns a <code>request</code> for the iDEAL transaction.
    /// </summary>
    public class IdealPaymentRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string ISSUER_REQ = "issuer";
        protected const string URL_REDIRECT_REQ = "urlRedirect";
        protected const string URL_NOTIFY_REQ = "urlNotify";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        /// <summary>
        /// Reply keys, both read with getMandString in execute.
        /// </summary>
        protected const string REFERENCE_RES = "reference";
        protected const string REDIRECT_RES = "redirect";

        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string issuer;
        protected string urlRedirect;
        protected string urlNotify;
        protected string kassenzeichen;

        /// <summary>
        /// Six strings are mandatory and checked in declaration order, so the first null one
        /// decides the message. For example, a null currency and a null issuer give "'currency' is
        /// a mandatory field". kassenzeichen may be null and is then left out of the request.
        /// amount is stored without any range check.
        /// </summary>
        public IdealPaymentRequest(Project project,
                                    string merchantTxId,
                                    int amount,
                                    string currency,
                                    string purpose,
                                    string issuer,
                                    string urlRedirect,
                                    string urlNotify,
                                    string kassenzeichen) : base(project)
        {
            if (merchantTxId == null)
            {
                throw new Exception("'" + MERCHANT_TX_ID_REQ + "' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null)
            {
                throw new Exception("'" + CURRENCY_REQ + "' is a mandatory field");
            }
            this.currency = currency;
            if (purpose == null)
            {
                throw new Exception("'" + PURPOSE_REQ + "' is a mandatory field");
            }
            this.purpose = purpose;
            if (issuer == null)
            {
                throw new Exception("'" + ISSUER_REQ + "' is a mandatory field");
            }
            this.issuer = issuer;
            if (urlRedirect == null)
            {
                throw new Exception("'" + URL_REDIRECT_REQ + "' is a mandatory field");
            }
            this.urlRedirect = urlRedirect;
            if (urlNotify == null)
            {
                throw new Exception("'" + URL_NOTIFY_REQ + "' is a mandatory field");
            }
            this.urlNotify = urlNotify;
            this.kassenzeichen = kassenzeichen;
        }

        override protected string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getIdealPaymentUrl();
        }

        /// <summary>
        /// Entries are appended in a fixed order: the seven mandatory keys first, then
        /// kassenzeichen only when it is set. A request without kassenzeichen has seven entries,
        /// and one with it has eight.
        /// </summary>
        override protected void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry()
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            });
            // int.ToString gives the digits of the amount, so 995 becomes "995".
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
            parameters.Add(new RequestEntry()
            {
                Key = ISSUER_REQ,
                Value = issuer
            });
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
            // Skipping the entry, rather than sending an empty value, keeps the key out of the
            // request when no kassenzeichen was given.
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = KASSENZEICHEN_REQ,
                    Value = kassenzeichen
                });
            }
        }

        public ObdeRix.PelroFen.Response.IdealPaymentResponse execute()
        {
            // MaestroTransactionRequest reads these same two keys with getString, whereas this
            // method uses getMandString for both.
            JObject output = this.executeRequest();
            string reference = default(string);
            string redirect = default(string);
            try
            {
                reference = JsonTools.getMandString(output, REFERENCE_RES);
                redirect = JsonTools.getMandString(output, REDIRECT_RES);
            }
            catch (Exception e)
            {
                // Parsing failures, including a missing mandatory field, are rethrown as
                // PelroFenException with the original as the inner exception.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.IdealPaymentResponse(
                    reference,
                    redirect);
        }

        /// <summary>
        /// Returns only the fixed label "IdealPayment" and no field values.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            output.Append("IdealPayment");
            return output.ToString();
        }
    }
}
