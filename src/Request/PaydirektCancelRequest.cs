/*
 * Cancels an earlier Paydirekt payment given its merchantTxId and reference. The constructor
 * requires both values. getRequestUrl and addParameters supply the cancel endpoint and exactly
 * these two form entries. execute sends the request through the inherited executeRequest and
 * copies seven values from the JSON answer into a PaydirektCancelResponse. Unlike the capture and
 * refund requests, no amount or currency is sent.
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
    public class PaydirektCancelRequest : PelroFenRequest
    {

        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String REFERENCE_REQ = "reference";

        /// <summary>
        /// Response keys. referenceParent is read into the value passed to the response as its
        /// second argument.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String REFERENCE_PARENT_RES = "referenceParent";
        protected const String MERCHANT_TX_ID_RES = "merchantTxId";
        protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment";

        protected String merchantTxId;
        protected String reference;

        /// <summary>
        /// Both arguments are mandatory and are checked in order: a null merchantTxId throws before
        /// reference is looked at. Empty strings pass.
        /// </summary>
        public PaydirektCancelRequest(Project project, String merchantTxId, String reference) : base(project)
        {
            if(merchantTxId == null) {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            if(reference == null) {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getPaydirektCancelUrl();
        }

        /// <summary>
        /// Only the two identifying entries are sent, always in this order.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry(){Key = MERCHANT_TX_ID_REQ, Value = merchantTxId});
            parameters.Add(new RequestEntry(){Key = REFERENCE_REQ, Value = reference});
        }

        /// <summary>
        /// The locals need no initial value, because the catch block always throws, so the return
        /// is reached only after all seven have been assigned. Exceptions from executeRequest are
        /// outside the try and pass through unchanged.
        /// </summary>
        public PaydirektCancelResponse execute()
        {
            JObject root = executeRequest();

            String tReference;
            String tReferenceParent;
            String tMerchantTxId; 
            String tBackendTxId; 
            int? tAmountTotal;
            String tCurrency;
            int? tResultPayment;
            try {
                tReference = JsonTools.getString(root, REFERENCE_RES);
                tReferenceParent = JsonTools.getString(root, REFERENCE_PARENT_RES);
                tMerchantTxId = JsonTools.getString(root, MERCHANT_TX_ID_RES);
                tBackendTxId = JsonTools.getString(root, BACKEND_TX_ID_RES);
                tAmountTotal = JsonTools.getInt(root, AMOUNT_RES);
                tCurrency = JsonTools.getString(root, CURRENCY_RES);
                tResultPayment = JsonTools.getInt(root, RESULT_PAYMENT_RES);
            } catch(Exception e) {
                throw new PelroFenException("Error parsing HTTP response",e);
            }

            return new PaydirektCancelResponse(tReference, tReferenceParent, tMerchantTxId, tBackendTxId, tAmountTotal, tCurrency, tResultPayment);
        }

        /// <summary>
        /// Fixed request name only, without field values.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PaydirektCancel");

            return sb.ToString();
        }

    }

}
