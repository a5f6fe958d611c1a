/*
 * Sends a refund for a Maestro transaction and returns the reply as a MaestroRefundResponse. The
 * mandatory transaction id, currency and reference are checked when the object is built, while
 * purpose and kassenzeichen are optional and only sent when set. getRequestUrl uses
 * getMaestroRefundUrl. execute calls the inherited executeRequest, then reads reference,
 * merchantTxId, backendTxId, amount, currency and resultPayment from the returned JSON object.
 * Apart from the endpoint, response type and label, the code matches MaestroCaptureRequest.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// <code>Request</code> for REFUND transaction.
    /// </summary>
    public class MaestroRefundRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string REFERENCE_REQ = "reference";
        protected const string PURPOSE_REQ = "purpose";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        protected const string REFERENCE_RES = "reference";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string reference;
        protected string purpose;
        protected string kassenzeichen;

        /// <summary>
        /// The first null among merchantTxId, currency and reference, in that order, names itself
        /// in the message. For example, only reference being null gives "'reference' is a mandatory
        /// field". The amount passes unchecked, including 0 or a negative value.
        /// </summary>
        public MaestroRefundRequest(Project project,
                                     string merchantTxId,
                                     int amount,
                                     string currency,
                                     string reference,
                                     string purpose,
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
            if (reference == null)
            {
                throw new Exception("'" + REFERENCE_REQ + "' is a mandatory field");
            }
            this.reference = reference;
            this.purpose = purpose;
            this.kassenzeichen = kassenzeichen;
        }

        override protected string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getMaestroRefundUrl();
        }

        /// <summary>
        /// The order of entries is fixed: the mandatory four first, then purpose, then
        /// kassenzeichen. For example, kassenzeichen set with purpose null gives merchantTxId,
        /// amount, currency, reference, kassenzeichen.
        /// </summary>
        override protected void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry()
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            });
            // int.ToString writes the plain digits, so 300 is sent as "300".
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
                Key = REFERENCE_REQ,
                Value = reference
            });
            if (purpose != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PURPOSE_REQ,
                    Value = purpose
                });
            }
            // When kassenzeichen is null, no key for it appears in the request at all.
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = KASSENZEICHEN_REQ,
                    Value = kassenzeichen
                });
            }
        }

        /// <summary>
        /// The request's own values are not compared with the reply. The response holds whatever
        /// the reply contains, even if it differs from what was sent.
        /// </summary>
        public ObdeRix.PelroFen.Response.MaestroRefundResponse execute()
        {
            JObject output = this.executeRequest();
            string referenceOut = default(string);
            string referenceIn = default(string);
            string backendTxId = default(string);
            int? amountOut = default(int?);
            string currencyOut = default(string);
            int? resultPayment = default(int?);
            // Failures while reading the reply are wrapped in PelroFenException. Failures while
            // sending come from executeRequest and are not wrapped here.
            try
            {
                referenceOut = JsonTools.getString(output, REFERENCE_RES);
                // The reply's merchantTxId is stored as referenceIn, not under a name matching its
                // key.
                referenceIn = JsonTools.getString(output, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(output, BACKEND_TX_ID_RES);
                amountOut = JsonTools.getInt(output, AMOUNT_RES);
                currencyOut = JsonTools.getString(output, CURRENCY_RES);
                resultPayment = JsonTools.getInt(output, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            // The argument order must match the response constructor: referenceOut, referenceIn,
            // backendTxId, amountOut, currencyOut, resultPayment.
            return new ObdeRix.PelroFen.Response.MaestroRefundResponse(
                    referenceOut,
                    referenceIn,
                    backendTxId,
                    amountOut,
                    currencyOut,
                    resultPayment);
        }

        /// <summary>
        /// Returns only the fixed label "MaestroRefund".
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            output.Append("MaestroRefund");
            return output.ToString();
        }
    }
}
