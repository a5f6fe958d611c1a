/*
 * Sends a refund for an iDEAL payment and turns the reply into an IdealPaymentRefundResponse. The
 * constructor checks and stores four values. getRequestUrl takes the refund endpoint from the
 * merchant's URL provider, and addParameters writes the stored values as key/value entries.
 * execute calls the inherited executeRequest and reads six fields from the JSON object it returns.
 * A null mandatory value throws in the constructor, so every later call works on values that
 * passed those checks.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// <code>Request</code> for REFUND transaction.
    /// </summary>
    public class IdealPaymentRefundRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string REFERENCE_REQ = "reference";

        /// <summary>
        /// Keys read from the reply in execute. REFERENCE_RES and REFERENCE_REQ hold the same text,
        /// but one is only sent and the other only read.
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

        /// <summary>
        /// The checks run in the order merchantTxId, currency, reference, and the first null one
        /// names itself in the message. For example, a null merchantTxId together with a null
        /// currency gives "'merchantTxId' is a mandatory field". amount is not checked, so zero or
        /// a negative value is stored as given.
        /// </summary>
        public IdealPaymentRefundRequest(Project project,
                                          string merchantTxId,
                                          int amount,
                                          string currency,
                                          string reference) : base(project)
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
        }

        override protected string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getIdealPaymentRefundUrl();
        }

        /// <summary>
        /// All four entries are added every time, in this order. amount is written with
        /// int.ToString, so 1250 becomes "1250".
        /// </summary>
        override protected void addParameters(List<RequestEntry> parameters)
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
                Key = REFERENCE_REQ,
                Value = reference
            });
        }

        /// <summary>
        /// No response object is built unless all six reads succeed, because any failure leaves the
        /// try block by throwing.
        /// </summary>
        public ObdeRix.PelroFen.Response.IdealPaymentRefundResponse execute()
        {
            JObject output = this.executeRequest();
            string referenceOut = default(string);
            string referenceIn = default(string);
            string backendTxId = default(string);
            int? amountOut = default(int?);
            string currencyOut = default(string);
            int? resultPayment = default(int?);
            // Only reading the reply is wrapped, so a malformed or unexpected reply surfaces as an
            // PelroFenException with the cause attached.
            try
            {
                referenceOut = JsonTools.getString(output, REFERENCE_RES);
                // The reply's merchantTxId goes into referenceIn, while the reply's reference goes
                // into referenceOut. Keep this pairing if the response constructor changes.
                referenceIn = JsonTools.getString(output, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(output, BACKEND_TX_ID_RES);
                // The amount comes back as int?, unlike the plain int that was sent.
                amountOut = JsonTools.getInt(output, AMOUNT_RES);
                currencyOut = JsonTools.getString(output, CURRENCY_RES);
                resultPayment = JsonTools.getInt(output, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.IdealPaymentRefundResponse(
                    referenceOut,
                    referenceIn,
                    backendTxId,
                    amountOut,
                    currencyOut,
                    resultPayment);
        }

        /// <summary>
        /// Returns only the fixed label "IdealPaymentRefund" and no field values, so logging it
        /// exposes no transaction data.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            output.Append("IdealPaymentRefund");
            return output.ToString();
        }
    }
}
