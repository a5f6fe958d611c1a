using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{

    /// <summary>
    /// A PaypalRefundRequest is used for paypal capture refund
    /// </summary>
    /// <seealso cref="PelroFen.Request.PelroFenRequest" />
    public class PaypalRefundRequest : PelroFenRequest
    {
        /// <summary>
        /// These are the request key names that addParameters sends.
        /// </summary>
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string REFERENCE_REQ = "reference";

        /// <summary>
        /// REFERENCE_RES feeds the transaction reference and MERCHANT_TX_ID_RES the merchant
        /// transaction id returned.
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
        /// The reference of the previously Paypal captured transaction.
        /// </summary>
        protected string reference;


        /// <summary>
        /// Initializes a new instance of the <see cref="PaypalRefundRequest"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="merchantTxId">The merchant transaction identifier.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="currency">The currency.</param>
        /// <param name="reference">The reference.</param>
        /// <param name="purpose">The purpose.</param>
        /// <exception cref="Exception">
        /// 'merchantTxId' is a mandatory field
        /// or
        /// 'currency' is a mandatory field
        /// or
        /// 'reference' is a mandatory field
        /// </exception>
        public PaypalRefundRequest(
                    Project project,
                    string merchantTxId,
                    int amount,
                    string currency,
                    string reference,
                    string purpose
                               ) : base(project)
        {

            // Null checks run in parameter order, so when several fields are null, merchantTxId is
            // reported first.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;

            // The amount is passed through unchecked; refunding zero or a negative value is left
            // for the service to decide.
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

        }

        /// <summary>
        /// Gets the request URL.
        /// </summary>
        /// <returns></returns>
        protected override string getRequestUrl()
        {
            return this.getProject().getMerchant().getPelroFenUrlProvider().getPaypalRefundUrl();
        }

        /// <summary>
        /// Add the parameter to send to the PelroFen API.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        protected override void addParameters(List<RequestEntry> parameters)
        {

            // Unlike the capture request, there is no kassenzeichen; reference is always the last
            // entry.
            parameters.Add(new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = this.merchantTxId
            });
            // The int is converted to its decimal string with no separators.
            parameters.Add(new RequestEntry
            {
                Key = AMOUNT_REQ,
                Value = this.amount.ToString()
            });
            parameters.Add(new RequestEntry
            {
                Key = CURRENCY_REQ,
                Value = this.currency
            });
            // A null purpose is left out of the request rather than sent empty.
            if (this.purpose != null)
            {
                parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = this.purpose });
            }
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = this.reference });
        }


        /// <summary>
        /// Executes this request.
        /// </summary>
        /// <returns></returns>
        public PaypalRefundResponse execute()
        {
            // Failures inside executeRequest are not wrapped here; only the parsing of the
            // response is.
            Newtonsoft.Json.Linq.JObject jsonResponse = this.executeRequest();

            String pelroFenTransactionReference;
            String referenceParent;
            String merchantTxId;
            String backendTxId;
            int? amount;
            String currency;
            int? resultPayment;
            try
            {
                // Each value read may be null if the field is absent, and the response is built
                // with those nulls.
                pelroFenTransactionReference = JsonTools.getString(jsonResponse, REFERENCE_RES);
                referenceParent = JsonTools.getString(jsonResponse, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(jsonResponse, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(jsonResponse, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(jsonResponse, AMOUNT_RES);
                currency = JsonTools.getString(jsonResponse, CURRENCY_RES);
                resultPayment = JsonTools.getInt(jsonResponse, RESULT_PAYMENT_RES);


            }
            catch (Exception e)
            {
                // Any parsing failure becomes one PelroFenException carrying the cause.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new PaypalRefundResponse(pelroFenTransactionReference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);

        }

        /// <summary>
        /// Returns a <see cref="String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("PaypalRefund");
            return sb.ToString();
        }
    }
}
