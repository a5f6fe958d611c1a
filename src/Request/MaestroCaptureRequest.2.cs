/*
 * Captures a Maestro transaction. The constructor takes the transaction id, amount, currency and
 * reference as mandatory values and purpose and kassenzeichen as optional ones. addParameters
 * sends the four mandatory entries plus whichever optional ones are set, and execute reads six
 * reply fields into a MaestroCaptureResponse. The endpoint comes from getMaestroCaptureUrl. The
 * class matches MaestroRefundRequest field for field and differs only in the URL, the response
 * type and the ToString label.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// <code>Request</code> for CAPTURE transaction.
    /// </summary>
    public class MaestroCaptureRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string REFERENCE_REQ = "reference";
        protected const string PURPOSE_REQ = "purpose";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        /// <summary>
        /// Reply keys. merchantTxId and reference appear on both the request side and the reply
        /// side with the same text.
        /// </summary>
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
        /// Null checks run in the order merchantTxId, currency, reference. purpose and
        /// kassenzeichen are stored without checks, so null is allowed for both. amount is not
        /// range-checked, so 0 passes.
        /// </summary>
        public MaestroCaptureRequest(Project project,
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
            return getProject().getMerchant().getPelroFenUrlProvider().getMaestroCaptureUrl();
        }

        /// <summary>
        /// The mandatory four always come first, followed by purpose and then kassenzeichen when
        /// set. With purpose set and kassenzeichen null, the list is merchantTxId, amount,
        /// currency, reference, purpose: five entries. With both set there are six, and with
        /// neither there are four.
        /// </summary>
        override protected void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry()
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            });
            // The amount text comes from int.ToString, so 4200 becomes "4200".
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
            // A null optional value is left out entirely rather than sent as an empty string.
            if (purpose != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PURPOSE_REQ,
                    Value = purpose
                });
            }
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = KASSENZEICHEN_REQ,
                    Value = kassenzeichen
                });
            }
        }

        public ObdeRix.PelroFen.Response.MaestroCaptureResponse execute()
        {
            JObject output = this.executeRequest();
            string referenceOut = default(string);
            string referenceIn = default(string);
            string backendTxId = default(string);
            int? amountOut = default(int?);
            string currencyOut = default(string);
            int? resultPayment = default(int?);
            // Every reply field is read with getString or getInt, so absent fields need not fail
            // here. Any exception while reading becomes an PelroFenException.
            try
            {
                referenceOut = JsonTools.getString(output, REFERENCE_RES);
                // The reply's merchantTxId lands in referenceIn and its reference in referenceOut,
                // matching the argument order of the response constructor below.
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
            // Arguments go in the order referenceOut, referenceIn, backendTxId, amountOut,
            // currencyOut, resultPayment. Swapping two strings would still compile but would mix
            // up the fields.
            return new ObdeRix.PelroFen.Response.MaestroCaptureResponse(
                    referenceOut,
                    referenceIn,
                    backendTxId,
                    amountOut,
                    currencyOut,
                    resultPayment);
        }

        /// <summary>
        /// Returns only the fixed label "MaestroCapture".
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            output.Append("MaestroCapture");
            return output.ToString();
        }
    }
}
