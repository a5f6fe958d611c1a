/*
 * Refunds an iDEAL payment. The constructor requires non-null merchantTxId, currency and
 * reference. addParameters sends those three together with the amount in a fixed order. execute
 * reads the reply into an IdealPaymentRefundResponse, and any failure while reading is rethrown as
 * a PelroFenException with the cause kept as the inner exception.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
	public class IdealPaymentRefundRequest : PelroFenRequest
	{
        /**
         * unique merchant transaction id
         * 
         * Minlength: 1
         * Maxlength: 50
         * Characters: 0-9a-zA-Z:#@=\.\-_\/
         * Whitespace are NOT allowed!!!
         * Must be unique per transaction!!!
         */
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";

        /**
         * amount to refund in cents, e.g. 20 would represent 0.20 EUR
         * 
         * Negative numbers are NOT allowed!!!
         */
        protected const string AMOUNT_REQ = "amount";

        /**
         * currency to refund, e.g. EUR
         * 
         * 3 lower case letter are NOT allowed!!!
         */
        protected const string CURRENCY_REQ = "currency";

        /**
         * this field is directly transferred to the payment provider
         * typically people know this as transaction purpose/usage, the field is transferred without any change
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string REFERENCE_REQ = "reference";


        /// <summary>
        /// Keys read from the reply by execute.
        /// </summary>
        protected const string REFERENCE_RES = "reference";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";


        /// <summary>
        /// Values are held from construction until addParameters. All four are always sent.
        /// </summary>
        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string reference;

        /**
         * construct new ideal payment refund request object
         * 
         * @param project the project related to this request
         * @param merchantTxId
         * @param amount
         * @param currency
         * @param reference
         */
        public IdealPaymentRefundRequest(Project project, string merchantTxId, int amount, string currency, string reference) : base(project)
		{
            // Each mandatory check tests for null only. An empty string passes unchanged, and the
            // first null in parameter order is the one reported.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            // amount is not range-checked. For example, 0 or -100 is sent as given.
            this.amount = amount;
            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        override protected String getRequestUrl()
        {
            // The endpoint is resolved through the project's merchant on every call.
            return getProject().getMerchant().getPelroFenUrlProvider().getIdealPaymentRefundUrl();
        }

        override protected void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            // The order is fixed: merchantTxId, amount, currency, reference. None of these entries
            // is optional.
            parameters.Add(new RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // The amount goes out as decimal digits. For example, 1250 cents becomes the text
            // 1250.
            parameters.Add(new RequestEntry() { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry() { Key = REFERENCE_REQ, Value = reference });
        }

        /**
         * execute the request and parse response into ideal payment refund response object
         * 
         * @return ideal payment refund response object
         * 
         * @throws PelroFenException
         */
        public IdealPaymentRefundResponse execute()
        {
            JObject jsonObj = executeRequest();
            // These locals receive the reply values. amount and resultPayment are nullable ints
            // and shadow the request field of the same name, so they hold what the reply contains.
            string resultReference = null;
            string merchantTxId = null;
            string backendTxId = null;
            int? amount = null;
            string currency = null;
            int? resultPayment = null;
            // Reading failures are rethrown as a PelroFenException. Errors from executeRequest
            // itself happen before this try and are not wrapped here.
            try
            {
                resultReference = JsonTools.getString(jsonObj, REFERENCE_RES);
                merchantTxId = JsonTools.getString(jsonObj, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(jsonObj, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(jsonObj, AMOUNT_RES);
                currency = JsonTools.getString(jsonObj, CURRENCY_RES);
                resultPayment = JsonTools.getInt(jsonObj, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new IdealPaymentRefundResponse(resultReference, merchantTxId, backendTxId, amount, currency, resultPayment);
        }


        /// <summary>
        /// Fixed label only; no amount or identifiers are included.
        /// </summary>
        override public String ToString()
        {
            StringBuilder retval = new StringBuilder();
            retval.Append("IdealPaymentRefund");
            return retval.ToString();
        }

    }
}
