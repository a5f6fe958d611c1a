/*
 * Cancels a Paydirekt transaction identified by a transaction id and a reference, both required,
 * and returns seven reply values in a PaydirektCancelResponse. The request sends no amount or
 * currency, yet execute reads amount, currency, resultPayment and a referenceParent from the
 * reply. The endpoint comes from getPaydirektCancelUrl on the merchant's URL provider.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// <code>Request</code> for CANCEL transaction.
    /// </summary>
    public class PaydirektCancelRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string REFERENCE_REQ = "reference";

        protected const string REFERENCE_RES = "reference";
        /// <summary>
        /// A reply key with no matching request key. It is passed to the response as its second
        /// argument.
        /// </summary>
        protected const string REFERENCE_PARENT_RES = "referenceParent";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        protected string merchantTxId;
        protected string reference;

        /// <summary>
        /// merchantTxId is checked before reference, so if both are null the message names
        /// merchantTxId.
        /// </summary>
        public PaydirektCancelRequest(Project project,
                                       string merchantTxId,
                                       string reference) : base(project)
        {
            if (merchantTxId == null)
            {
                throw new Exception("'" + MERCHANT_TX_ID_REQ + "' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            if (reference == null)
            {
                throw new Exception("'" + REFERENCE_REQ + "' is a mandatory field");
            }
            this.reference = reference;
        }

        override protected string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getPaydirektCancelUrl();
        }

        /// <summary>
        /// Always exactly two entries, merchantTxId then reference.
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
                Key = REFERENCE_REQ,
                Value = reference
            });
        }

        public ObdeRix.PelroFen.Response.PaydirektCancelResponse execute()
        {
            JObject output = this.executeRequest();
            // These locals share their names with the fields merchantTxId and reference and hide
            // them inside execute. From here on those names mean the reply values, and
            // this.reference is needed to reach the value that was sent.
            string reference = default(string);
            string referenceParent = default(string);
            string merchantTxId = default(string);
            string backendTxId = default(string);
            int? amount = default(int?);
            string currency = default(string);
            int? resultPayment = default(int?);
            // All fields are read as optional, so missing values come back as null. Errors while
            // reading are wrapped in PelroFenException.
            try
            {
                reference = JsonTools.getString(output, REFERENCE_RES);
                referenceParent = JsonTools.getString(output, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(output, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(output, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(output, AMOUNT_RES);
                currency = JsonTools.getString(output, CURRENCY_RES);
                resultPayment = JsonTools.getInt(output, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            // Arguments go in the order reference, referenceParent, merchantTxId, backendTxId,
            // amount, currency, resultPayment. The first three are all strings, so a wrong order
            // would still compile.
            return new ObdeRix.PelroFen.Response.PaydirektCancelResponse(
                    reference,
                    referenceParent,
                    merchantTxId,
                    backendTxId,
                    amount,
                    currency,
                    resultPayment);
        }

        /// <summary>
        /// Returns only the fixed label "PaydirektCancel".
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            output.Append("PaydirektCancel");
            return output.ToString();
        }
    }
}
