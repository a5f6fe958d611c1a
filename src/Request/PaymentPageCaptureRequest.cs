/*
 * Builds, sends and reads back a capture of an earlier payment, identified by its reference. The
 * constructor throws System.Exception for a null merchantTxId, currency or reference and keeps
 * purpose and txreference optional. The two overrides give the base class the capture endpoint and
 * the key–value entries. execute sends the request through the inherited executeRequest and copies
 * seven values from the JSON reply into a PaymentPageCaptureResponse.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Capture a previous payment by using an E-Commerce (PCI/DSS) context.
    /// </summary>
    public class PaymentPageCaptureRequest : PelroFenRequest
    {

        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        /// <summary>
        /// Request key for the earlier payment being captured. The same text "reference" is also
        /// the reply key read back in execute.
        /// </summary>
        protected const string REFERENCE_REQ = "reference";
        protected const string PURPOSE_REQ = "purpose";
        protected const string TX_REFERENCE_REQ = "txreference";

        /// <summary>
        /// Reply keys read in execute. amount and resultPayment are read with JsonTools.getInt; the
        /// rest are read as strings.
        /// </summary>
        protected const string REFERENCE_RES = "reference";
        protected const string REFERENCE_PARENT_RES = "referenceParent";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        /// <summary>
        /// Set once in the constructor and read by addParameters. purpose and txreference may be
        /// null.
        /// </summary>
        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string reference;
        protected string purpose;
        protected string txreference;

        /// <summary>
        /// The parameters take reference before purpose, and both are strings, so swapping them
        /// still compiles. The checks test only for null: an empty string passes, and amount, an
        /// int, is stored without any check.
        /// </summary>
        public PaymentPageCaptureRequest(Project project, string merchantTxId, int amount, string currency, string reference, string purpose, string txreference) : 
            base(project)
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
            // purpose is optional and is stored without a check.
            this.purpose = purpose;
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
            // txreference is optional; a null value means no entry is sent for it.
            this.txreference = txreference;
        }

        /// <summary>
        /// Returns the corresponding PelroFen URL of the specific implemented Request.
        /// </summary>
        /// <returns>
        /// The corresponding URL
        /// </returns>
        protected override string getRequestUrl()
        {
            // The capture endpoint is fetched on each call from the URL provider held by the
            // project's merchant.
            return getProject().getMerchant().getPelroFenUrlProvider().getPaymentPageCaptureUrl();
        }

        /// <summary>
        /// Adds all specific parameters from the implemented Request to the list of already existing common parameters.
        /// </summary>
        /// <param name="parameters">
        /// List of all previously collected parameters.
        /// </param>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            // merchantTxId, amount, currency and reference are added unconditionally, and purpose
            // and txreference only when non-null. In the list, purpose comes before reference, the
            // reverse of the constructor's parameter order.
            parameters.Add(new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            });
            // amount is sent as its int string; for example 2500 becomes "2500".
            parameters.Add(new RequestEntry
            {
                Key = AMOUNT_REQ,
                Value = amount.ToString()
            });
            parameters.Add(new RequestEntry
            {
                Key = CURRENCY_REQ,
                Value = currency
            });
            if (purpose != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = PURPOSE_REQ,
                    Value = purpose
                });
            }
            parameters.Add(new RequestEntry
            {
                Key = REFERENCE_REQ,
                Value = reference
            });
            if (txreference != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = TX_REFERENCE_REQ,
                    Value = txreference
                });
            }
        }


        /// <summary>
        /// Capture a previous payment by using an E-Commerce (PCI/DSS) context.
        /// </summary>
        /// <remarks>
        /// This method will block until a response is returned by the Transaction System
        /// </remarks>
        /// <example>
        /// <code>
        /// PaymentPageCaptureRequest request = new PaymentPageCaptureRequest(project,
        ///         merchantTxId,
        ///         amount,
        ///         currency,
        ///         reference,
        ///         purpose,
        ///         txreference);

        /// PaymentPageCaptureResponse response = request.execute();
        /// if (response.wasSuccessful()) {
        ///     Console.WriteLine("Request was successful");
        ///     Console.WriteLine();
        ///     Console.WriteLine("New Reference:                     "+response.getReference());
        ///     Console.WriteLine("Parent Reference:                  "+response.getReferenceParent());
        ///     Console.WriteLine("Merchant-Tx-Id:                    "+response.getMerchantTxId());
        ///     Console.WriteLine("Backend-Tx-Id:                     "+response.getBackendTxId());
        ///     Console.WriteLine("Amount:                            "+response.getAmount());
        ///     Console.WriteLine("Currency:                          "+response.getCurrency());
        ///     Console.WriteLine("ResultPayment:                     "+response.getResultPayment());
        /// else {
        ///     Console.WriteLine("Request failed");
        ///     Console.WriteLine();
        ///     Console.WriteLine("Return code:                    " + response.getResultPayment());
        ///     Console.WriteLine("Message:                        " + response.getResultMessage());
        /// }
        /// </code>
        /// </example>
        /// <returns>
        /// Returns the <code>PaymentPageCaptureResponse</code>
        /// </returns>
        /// <exception cref="PelroFenException">
        /// When an error occurs a PelroFenException is thrown
        /// </exception>
        public ObdeRix.PelroFen.Response.PaymentPageCaptureResponse execute()
        {
            // Exceptions from executeRequest are outside the try below and reach the caller as
            // thrown.
            JObject jObject = executeRequest();
            string reference = null;
            string referenceParent = null;
            string merchantTxId = null;
            string backendTxId = null;
            int? amount = null;
            string currency = null;
            int? resultPayment = null;
            // Any exception while reading the seven values becomes a PelroFenException with
            // the original as the inner exception, so no partly filled response is returned.
            try
            {
                reference = JsonTools.getString(jObject, REFERENCE_RES);
                referenceParent = JsonTools.getString(jObject, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(jObject, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(jObject, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(jObject, AMOUNT_RES);
                currency = JsonTools.getString(jObject, CURRENCY_RES);
                resultPayment = JsonTools.getInt(jObject, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            // The values are passed to the response in the same order they were read from the
            // reply.
            return new ObdeRix.PelroFen.Response.PaymentPageCaptureResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
        }

        /// <summary>
        /// Returns a fixed label naming the request kind, with none of the field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PaymentPageCapture");
            return sb.ToString();
        }

    }
}
