/*
 * Captures an earlier Paydirekt payment, fully or in part. The constructor checks and stores the
 * values. getRequestUrl gives the capture endpoint, and addParameters adds the form entries,
 * including the optional final flag and reconciliation number only when set. execute runs the
 * inherited executeRequest and reads six values from the JSON answer into a
 * PaydirektCaptureResponse. The fields are written only in the constructor.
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
    public class PaydirektCaptureRequest : PelroFenRequest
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
        /// The nullable finalCapture field is sent under this key only when it has a value.
        /// </summary>
        protected const String FINAL_CAPTURE_REQ = "final";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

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
        protected Boolean? finalCapture;
        protected String kassenzeichen;

        /// <summary>
        /// merchantTxId, currency, purpose and reference are mandatory and checked in that order.
        /// The first null one throws a plain Exception. Unlike the Maestro capture, purpose cannot
        /// be null here. merchantReconciliationReferenceNumber, finalCapture and kassenzeichen are
        /// optional. amount is an int kept without a range check.
        /// </summary>
        public PaydirektCaptureRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String reference, String merchantReconciliationReferenceNumber, Boolean? finalCapture, String kassenzeichen) : base(project)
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
            this.finalCapture = finalCapture;
            this.kassenzeichen = kassenzeichen;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getPaydirektCaptureUrl();
        }

        /// <summary>
        /// The five mandatory entries come first in fixed order, and optional ones follow only when
        /// non-null. finalCapture.ToString() on a Boolean? gives "True" or "False" with a capital
        /// first letter, so true is sent as "True". An int amount of 2500 is sent as "2500".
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
            if(finalCapture != null) {
                parameters.Add(new RequestEntry(){Key = FINAL_CAPTURE_REQ, Value = finalCapture.ToString()});
            }
            if(kassenzeichen != null) {
                parameters.Add(new RequestEntry(){Key = KASSENZEICHEN_REQ, Value = kassenzeichen});
            }
        }

        /// <summary>
        /// executeRequest runs before the try block and its exceptions are not wrapped. Failures
        /// while reading the answer become PelroFenException with the original as the inner
        /// exception. The answer's merchantTxId is read back rather than reused from the field.
        /// </summary>
        public PaydirektCaptureResponse execute()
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

            return new PaydirektCaptureResponse(tReference, tMerchantTxId, tBackendTxId, tAmountTotal, tCurrency, tResultPayment);
        }

        /// <summary>
        /// Returns the fixed request name; no field values are included.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PaydirektCapture");

            return sb.ToString();
        }

    }

}
