/*
 * Builds, sends and reads back a refund of an earlier payment, identified by its reference. The
 * constructor throws System.Exception when merchantTxId, currency or reference is null; purpose
 * and txreference stay optional. The two overrides give the base class the refund endpoint and the
 * key–value entries. execute sends through the inherited executeRequest and copies seven reply
 * values into a PaymentPageRefundResponse.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Refund a previous payment by using an E-Commerce (PCI/DSS) context
    /// </summary>
    public class PaymentPageRefundRequest : PelroFenRequest
    {

        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        /// <summary>
        /// Request key for the payment being refunded. The same text "reference" is reused as a
        /// reply key in execute.
        /// </summary>
        protected const string REFERENCE_REQ = "reference";
        protected const string PURPOSE_REQ = "purpose";
        protected const string TX_REFERENCE_REQ = "txreference";

        /// <summary>
        /// Reply keys read in execute. amount and resultPayment go through JsonTools.getInt; the
        /// others are read as strings.
        /// </summary>
        protected const string REFERENCE_RES = "reference";
        protected const string REFERENCE_PARENT_RES = "referenceParent";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        /// <summary>
        /// Written once by the constructor and read by addParameters. Only purpose and txreference
        /// may hold null.
        /// </summary>
        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string reference;
        protected string purpose;
        protected string txreference;

        /// <summary>
        /// reference precedes purpose in the parameters, and both are strings, so a swapped call
        /// still compiles. The checks test only for null, so an empty string is accepted; amount,
        /// being an int, is not checked at all.
        /// </summary>
        public PaymentPageRefundRequest(Project project, string merchantTxId, int amount, string currency, string reference, string purpose, string txreference) : 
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
            // purpose is optional and is stored as given.
            this.purpose = purpose;
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
            // txreference is optional; when null, no entry is sent for it.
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
            // The refund endpoint is read on each call from the URL provider held by the project's
            // merchant.
            return getProject().getMerchant().getPelroFenUrlProvider().getPaymentPageRefundUrl();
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
            // and txreference only when non-null. purpose is listed ahead of reference, unlike in
            // the constructor's parameters.
            parameters.Add(new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            });
            // amount is sent as its int string; for example 990 becomes "990".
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
        /// Refund a previous payment by using an E-Commerce (PCI/DSS) context
        /// </summary>
        /// <remarks>
        /// This method will block until a response is returned by the Transaction System
        /// </remarks>
        /// <example>
        /// <code>
        /// PaymentPageRefundRequest request = new PaymentPageRefundRequest(project,
        ///         merchantTxId,
        ///         amount,
        ///         currency,
        ///         reference,
        ///         purpose,
        ///         txreference);

        /// PaymentPageRefundResponse response = request.execute();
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
        /// Returns the <code>PaymentPageRefundResponse</code>
        /// </returns>
        /// <exception cref="PelroFenException">
        /// When an error occurs a PelroFenException is thrown
        /// </exception>
        public ObdeRix.PelroFen.Response.PaymentPageRefundResponse execute()
        {
            // Exceptions from executeRequest are not wrapped here; they reach the caller as
            // thrown.
            JObject jObject = executeRequest();
            string reference = null;
            string referenceParent = null;
            string merchantTxId = null;
            string backendTxId = null;
            int? amount = null;
            string currency = null;
            int? resultPayment = null;
            // Any exception while reading the seven values is rethrown as a PelroFenException
            // carrying the original, so the caller never gets a partly filled response.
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
            // The response receives the values in the order they were read.
            return new ObdeRix.PelroFen.Response.PaymentPageRefundResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
        }

        /// <summary>
        /// Returns a fixed label for the request kind, with none of the field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PaymentPageRefund");
            return sb.ToString();
        }

    }
}
