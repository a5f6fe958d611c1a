/*
 * Captures a Paydirekt transaction with an amount, currency, purpose and reference, and returns
 * six reply fields as a PaydirektCaptureResponse. The constructor rejects null for merchantTxId,
 * currency, purpose and reference, and accepts null for the reconciliation number, the final flag
 * and kassenzeichen. addParameters sends the five mandatory entries and each optional one that is
 * set. execute calls the inherited executeRequest and reads the reply. The endpoint is
 * getPaydirektCaptureUrl on the merchant's URL provider.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// <code>Request</code> for CAPTURE transaction.
    /// </summary>
    public class PaydirektCaptureRequest : PelroFenRequest
    {
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string REFERENCE_REQ = "reference";
        protected const string MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ = "merchantReconciliationReferenceNumber";
        /// <summary>
        /// The key sent for the finalCapture field is "final", so the field name and the key
        /// differ.
        /// </summary>
        protected const string FINAL_CAPTURE_REQ = "final";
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
        protected string purpose;
        protected string reference;
        protected string merchantReconciliationReferenceNumber;
        /// <summary>
        /// bool? gives three states: true, false, or not sent at all when null.
        /// </summary>
        protected bool? finalCapture;
        protected string kassenzeichen;

        /// <summary>
        /// Null checks run in the order merchantTxId, currency, purpose, reference. Unlike
        /// MaestroCaptureRequest, purpose is mandatory here, so a null purpose throws "'purpose' is
        /// a mandatory field". amount is stored without a range check.
        /// </summary>
        public PaydirektCaptureRequest(Project project,
                                        string merchantTxId,
                                        int amount,
                                        string currency,
                                        string purpose,
                                        string reference,
                                        string merchantReconciliationReferenceNumber,
                                        bool? finalCapture,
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
            if (reference == null)
            {
                throw new Exception("'" + REFERENCE_REQ + "' is a mandatory field");
            }
            this.reference = reference;
            this.merchantReconciliationReferenceNumber = merchantReconciliationReferenceNumber;
            this.finalCapture = finalCapture;
            this.kassenzeichen = kassenzeichen;
        }

        override protected string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getPaydirektCaptureUrl();
        }

        /// <summary>
        /// The five mandatory entries come first in a fixed order, then up to three optional ones.
        /// A request therefore has between five and eight entries; with only finalCapture set, it
        /// has six, ending with "final".
        /// </summary>
        override protected void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry()
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            });
            // int.ToString writes the plain digits, so 1999 becomes "1999".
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
                Key = REFERENCE_REQ,
                Value = reference
            });
            if (merchantReconciliationReferenceNumber != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ,
                    Value = merchantReconciliationReferenceNumber
                });
            }
            // bool.ToString gives "True" or "False" with a capital first letter, not the lowercase
            // JSON literals, and that text is what is sent under "final".
            if (finalCapture != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = FINAL_CAPTURE_REQ,
                    Value = finalCapture.Value.ToString()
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

        public ObdeRix.PelroFen.Response.PaydirektCaptureResponse execute()
        {
            JObject output = this.executeRequest();
            // These locals hide the fields reference, merchantTxId, amount and currency inside
            // execute, so those names mean reply values here. The local amount is an int?, while
            // the field is an int.
            string reference = default(string);
            string merchantTxId = default(string);
            string backendTxId = default(string);
            int? amount = default(int?);
            string currency = default(string);
            int? resultPayment = default(int?);
            // All reply fields are optional here. Any exception while reading becomes an
            // PelroFenException with the cause attached.
            try
            {
                reference = JsonTools.getString(output, REFERENCE_RES);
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
            // The argument order must match the response constructor: reference, merchantTxId,
            // backendTxId, amount, currency, resultPayment.
            return new ObdeRix.PelroFen.Response.PaydirektCaptureResponse(
                    reference,
                    merchantTxId,
                    backendTxId,
                    amount,
                    currency,
                    resultPayment);
        }

        /// <summary>
        /// Returns only the fixed label "PaydirektCapture" and no field values.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            output.Append("PaydirektCapture");
            return output.ToString();
        }
    }
}
