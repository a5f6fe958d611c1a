/*
 * Refunds an earlier giropay payment and turns the JSON reply into a GiropayRefundResponse. The
 * constructor rejects null for the mandatory values and stores everything. addParameters writes
 * the stored values as key/value entries in a fixed order and adds the reconciliation number only
 * when it is set. getRequestUrl takes the refund endpoint from the project's merchant URL
 * provider. execute calls the inherited executeRequest, reads six reply fields and wraps any
 * reading failure in a PelroFenException.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
	public class GiropayRefundRequest : PelroFenRequest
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
         * provide a custom field to store your own additional information, e.g. order number or else
         * 
         * Minlength: 1
         * Maxlength: 100
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string PURPOSE_REQ = "purpose";

        /**
         * this field is directly transferred to the payment provider
         * typically people know this as transaction purpose/usage, the field is transferred without any change
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string REFERENCE_REQ = "reference";

        /**
         * (optional)
         * a reference number for the merchant any shop systems, used to tag a payment/refund to a shop system/order
         * 
         * Minlength: 1
         * Maxlength: 50
         * Characters: 0-9a-zA-Z:#@=\.\-_\/
         */
        protected const string MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ = "merchantReconciliationReferenceNumber";

        /// <summary>
        /// Keys read from the reply by execute. Several of them are the same strings as the request
        /// keys above, but they are only used for reading.
        /// </summary>
        protected const string REFERENCE_RES = "reference";
        protected const string MERCHANT_TX_ID_RES = "merchantTxId";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        /// <summary>
        /// Request values are kept from the constructor until addParameters turns them into
        /// entries. amount is a whole number of cents, so 1999 means 19.99 and is sent as the text
        /// 1999.
        /// </summary>
        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String merchantReconciliationReferenceNumber;

        /**
         * construct new giropay refund request object
         * 
         * @param project the project related to this request
         * @param merchantTxId
         * @param amount
         * @param currency
         * @param purpose
         * @param reference
         * @param merchantReconciliationReferenceNumber
         */
        public GiropayRefundRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String reference, String merchantReconciliationReferenceNumber) :base(project)
		{
            // Each mandatory check tests for null only. An empty string passes and is sent
            // unchanged. A null throws a plain Exception, which aborts construction so no partly
            // filled request object is returned.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            // amount is not range-checked, so zero or a negative value reaches the request
            // unchanged.
            this.amount = amount;
            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;
            if (purpose == null)
            {
                throw new Exception("'purpose' is a mandatory field");
            }
            this.purpose = purpose;
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
            // This value is optional. When it is null, addParameters leaves its key out rather
            // than sending an empty value.
            this.merchantReconciliationReferenceNumber = merchantReconciliationReferenceNumber;
        }

        override protected String getRequestUrl()
        {
            // The endpoint is resolved on every call through project, merchant and URL provider,
            // so it follows whatever those objects return at that moment.
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropayRefundUrl();
        }

        override protected void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            // Mandatory entries are added unconditionally and always in this order: merchantTxId,
            // amount, currency, purpose, reference.
            parameters.Add(new RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // The amount goes out as its decimal digits. For example, 250 cents becomes the string
            // 250.
            parameters.Add(new RequestEntry() { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry() { Key = PURPOSE_REQ, Value = purpose });
            parameters.Add(new RequestEntry() { Key = REFERENCE_REQ, Value = reference });
            // The entry is added only when the value is non-null, so the server sees no key at all
            // instead of a null value.
            if (merchantReconciliationReferenceNumber != null)
            {
                parameters.Add(new RequestEntry() { Key = MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ, Value = merchantReconciliationReferenceNumber });
            }
        }

        /**
         * execute the request and parse response into giropay refund response object
         * 
         * @return giropay refund response object
         * 
         * @throws PelroFenException
         */
        public GiropayRefundResponse execute()
        {
            JObject jsonObj = executeRequest();
            // These are locals, separate from the request fields. merchantTxId and amount shadow
            // the fields of the same name, so from here on they hold the reply's values, not the
            // ones that were sent. amount and resultPayment are nullable ints.
            string referenceRes = null;
            string merchantTxId = null;
            string backendTxId = null;
            int? amount = null;
            string currency = null;
            int? resultPayment = null;
            // Any exception thrown while reading the six fields is rethrown as a
            // PelroFenException, with the original as the inner exception. Failures inside
            // executeRequest happen before this try and propagate unchanged.
            try
            {
                referenceRes = JsonTools.getString(jsonObj, REFERENCE_RES);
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
            return new GiropayRefundResponse(referenceRes, merchantTxId, backendTxId, amount, currency, resultPayment);
        }


        /// <summary>
        /// Returns only a fixed label and never any field values, so logging the object shows the
        /// kind of request without its data.
        /// </summary>
        override public String ToString()
        {
            StringBuilder retval = new StringBuilder();
            retval.Append("GiropayRefund");
            return retval.ToString();
        }

    }
}
