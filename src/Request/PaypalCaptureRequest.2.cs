using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{

    /// <summary>
    /// A PaypalCaptureRequest is used for paypal capture requests
    /// </summary>
    /// <seealso cref="PelroFen.Request.PelroFenRequest" />
    public class PaypalCaptureRequest : PelroFenRequest
    {
        /// <summary>
        /// These keys are sent in the form body; the amount and currency entries below use literals
        /// that must stay equal to AMOUNT_REQ and CURRENCY_REQ.
        /// </summary>
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string REFERENCE_REQ = "reference";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        /// <summary>
        /// execute() reads REFERENCE_RES as the transaction reference and MERCHANT_TX_ID_RES as
        /// the merchant transaction id.
        /// </summary>
        protected const string REFERENCE_RES = "reference";
        protected const string REFERENCE_PARENT_RES = "referenceParent";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        /// <summary>
        /// The merchant transaction identifier
        /// </summary>
        protected string merchantTxId;
        /// <summary>
        /// The amount in euro cents
        /// </summary>
        protected int amount;
        /// <summary>
        /// The 3 letter currency code (according to  ISO 4217)
        /// </summary>
        protected string currency;

        /// <summary>
        /// The payment reason/ purpose / description
        /// </summary>
        protected string purpose;

        /// <summary>
        /// The reference of the previously preauthorized PayPal transaction.
        /// </summary>
        protected string reference;

        /// <summary>
        /// A Kassenzeichen/Dokumentnummer/Cash reference numbers/Subject reference for public sector.
        /// </summary>
        protected string kassenzeichen;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaypalCaptureRequest"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="merchantTxId">The merchant transaction identifier.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="currency">The currency.</param>
        /// <param name="reference">The reference.</param>
        /// <param name="purpose">The purpose.</param>
        /// <param name="kassenzeichen">The kassenzeichen.</param>
        /// <exception cref="Exception">
        /// 'merchantTxId' is a mandatory field
        /// or
        /// 'currency' is a mandatory field
        /// or
        /// 'reference' is a mandatory field
        /// </exception>
        public PaypalCaptureRequest(
                    Project project,
                    string merchantTxId,
                    int amount,
                    string currency,
                    string reference,
                    string purpose,
                    string kassenzeichen
                               ) : base(project)
        {

            // Only null is rejected here; an empty merchantTxId, currency or reference passes and
            // is sent as an empty value.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;

            // The amount is never validated, so zero or a negative number is accepted and sent as
            // is.
            this.amount = amount;

            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;

            this.purpose = purpose;

            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;

            this.kassenzeichen = kassenzeichen;
        }

        /// <summary>
        /// Gets the request URL.
        /// </summary>
        /// <returns></returns>
        protected override string getRequestUrl()
        {
            // The endpoint comes from the merchant's URL provider, so one request class serves
            // whichever environment that provider points to.
            return this.getProject().getMerchant().getPelroFenUrlProvider().getPaypalCaptureUrl();
        }

        /// <summary>
        /// Add the parameter to send to the PelroFen API.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        protected override void addParameters(List<RequestEntry> parameters)
        {

            // Entries are added in a fixed order, with optional fields placed between the
            // mandatory ones; the base class consumes this list, so keep the order unless you know
            // how it builds the request.
            parameters.Add(new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = this.merchantTxId
            });
            // Calls ToString() on an int with no culture, so no fraction or grouping is produced;
            // 1250 is sent as "1250".
            parameters.Add(new RequestEntry
            {
                Key = "amount",
                Value = this.amount.ToString()
            });
            parameters.Add(new RequestEntry
            {
                Key = "currency",
                Value = this.currency
            });
            // Purpose and kassenzeichen are omitted entirely when null instead of being sent as
            // empty values.
            if (this.purpose != null)
            {
                parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = this.purpose });
            }
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = this.reference });
            if (this.kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = this.kassenzeichen });
            }
        }


        /// <summary>
        /// Executes this request.
        /// </summary>
        /// <returns></returns>
        public PaypalCaptureResponse execute()
        {
            // Errors from executeRequest propagate as thrown; only the field reads below are
            // wrapped as PelroFenException.
            Newtonsoft.Json.Linq.JObject Jsonresp = this.executeRequest();

            String pelroFenTransactionReference;
            String referenceParent;
            String reference;
            String backendTxId;
            int? amount;
            String currency;
            int? resultPayment;
            try
            {
                pelroFenTransactionReference = JsonTools.getString(Jsonresp, REFERENCE_RES);
                referenceParent = JsonTools.getString(Jsonresp, REFERENCE_PARENT_RES);
                reference = JsonTools.getString(Jsonresp, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(Jsonresp, BACKEND_TX_ID_RES);
                // getInt returns int?, so an amount or resultPayment missing from the response can
                // reach the response object as null.
                amount = JsonTools.getInt(Jsonresp, AMOUNT_RES);
                currency = JsonTools.getString(Jsonresp, CURRENCY_RES);
                resultPayment = JsonTools.getInt(Jsonresp, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception, so the JSON field that
                // failed stays traceable.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new PaypalCaptureResponse(pelroFenTransactionReference, referenceParent, reference, backendTxId, amount, currency, resultPayment);

        }

        /// <summary>
        /// Returns a <see cref="String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // ToString returns only a fixed label and never includes field values.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("PaypalCapture");
            return sb.ToString();
        }
    }
}
