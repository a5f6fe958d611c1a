/*
 * Refunds an earlier Paydirekt payment identified by reference. The constructor validates and
 * stores the values. getRequestUrl gives the refund endpoint and addParameters builds the form
 * entries. execute sends the request through the inherited executeRequest and maps six values from
 * the JSON answer into a PaydirektRefundResponse. The protected fields are set only in the
 * constructor and read by addParameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class PaydirektRefundRequest : PelroFenRequest
    {

        /// <summary>
        /// These are the request key names that addParameters sends.
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String REFERENCE_REQ = "reference";
        protected const String MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ = "merchantReconciliationReferenceNumber";

        /// <summary>
        /// Response keys that execute reads.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String MERCHANT_TX_ID_RES = "merchantTxId";
        protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String merchantReconciliationReferenceNumber;

        /// <summary>
        /// merchantTxId, currency, purpose and reference must be non-null and are checked in that
        /// order, with the first null one throwing a plain Exception. Only
        /// merchantReconciliationReferenceNumber is optional. amount is stored unchecked, so for
        /// example 0 passes.
        /// </summary>
        public PaydirektRefundRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String reference, String merchantReconciliationReferenceNumber) : base(project)
        {
            if(merchantTxId == null) {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if(currency == null) {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;
            if(purpose == null) {
                throw new Exception("'purpose' is a mandatory field");
            }
            this.purpose = purpose;
            if(reference == null) {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
            this.merchantReconciliationReferenceNumber = merchantReconciliationReferenceNumber;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getPaydirektRefundUrl();
        }

        /// <summary>
        /// The five mandatory entries are always sent in this order. The reconciliation number is
        /// appended last, and only when it is non-null.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry(){Key = MERCHANT_TX_ID_REQ, Value = merchantTxId});
            parameters.Add(new RequestEntry(){Key = AMOUNT_REQ, Value = amount.ToString()});
            parameters.Add(new RequestEntry(){Key = CURRENCY_REQ, Value = currency});
            parameters.Add(new RequestEntry(){Key = PURPOSE_REQ, Value = purpose});
            parameters.Add(new RequestEntry(){Key = REFERENCE_REQ, Value = reference});
            if(merchantReconciliationReferenceNumber != null) {
                parameters.Add(new RequestEntry(){Key = MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ, Value = merchantReconciliationReferenceNumber});
            }
        }

        /// <summary>
        /// Exceptions from executeRequest are not caught here. Errors while reading the six answer
        /// fields are rethrown as PelroFenException, keeping the original as inner exception. amount
        /// and resultPayment come back as nullable ints.
        /// </summary>
        public PaydirektRefundResponse execute()
        {
            JObject root = executeRequest();

            String tReference = null;
            String tMerchantTxId = null; 
            String tBackendTxId = null; 
            int? tAmountTotal = null;
            String tCurrency = null;
            int? tResultPayment = null;
            try {
                tReference = JsonTools.getString(root, REFERENCE_RES);
                tMerchantTxId = JsonTools.getString(root, MERCHANT_TX_ID_RES);
                tBackendTxId = JsonTools.getString(root, BACKEND_TX_ID_RES);
                tAmountTotal = JsonTools.getInt(root, AMOUNT_RES);
                tCurrency = JsonTools.getString(root, CURRENCY_RES);
                tResultPayment = JsonTools.getInt(root, RESULT_PAYMENT_RES);
            } catch(Exception e) {
                throw new PelroFenException("Error parsing HTTP response",e);
            }

            return new PaydirektRefundResponse(tReference, tMerchantTxId, tBackendTxId, tAmountTotal, tCurrency, tResultPayment);
        }

        /// <summary>
        /// Fixed request name only; field values are not shown.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PaydirektRefund");

            return sb.ToString();
        }

    }

}
