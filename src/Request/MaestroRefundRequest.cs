/*
 * Refunds an earlier Maestro payment identified by reference. The constructor checks and keeps the
 * values. getRequestUrl picks the refund endpoint and addParameters lists the form entries.
 * execute calls the inherited executeRequest and maps six values from the JSON answer into a
 * MaestroRefundResponse. The fields are written only once, in the constructor, and are read by
 * addParameters.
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
    public class MaestroRefundRequest : PelroFenRequest
    {

        /// <summary>
        /// These are the request key names that addParameters sends.
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String REFERENCE_REQ = "reference";
        protected const String PURPOSE_REQ = "purpose";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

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
        protected String reference;
        protected String purpose;
        protected String kassenzeichen;

        /// <summary>
        /// The null checks run in the order merchantTxId, currency, reference, and the first
        /// failure throws a plain Exception. purpose and kassenzeichen may be null. The int amount
        /// gets no range check, so for example -500 is kept and later sent as "-500".
        /// </summary>
        public MaestroRefundRequest(Project project, String merchantTxId, int amount, String currency, String reference, String purpose, String kassenzeichen) : base(project)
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
            if(reference == null) {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
            this.purpose = purpose;
            this.kassenzeichen = kassenzeichen;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getMaestroRefundUrl();
        }

        /// <summary>
        /// The mandatory entries are always present and in fixed order. Each optional entry is
        /// added only when its value is non-null.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry(){Key = MERCHANT_TX_ID_REQ, Value = merchantTxId});
            parameters.Add(new RequestEntry(){Key = AMOUNT_REQ, Value = amount.ToString()});
            parameters.Add(new RequestEntry(){Key = CURRENCY_REQ, Value = currency});
            parameters.Add(new RequestEntry(){Key = REFERENCE_REQ, Value = reference});
            if(purpose != null) {
                parameters.Add(new RequestEntry(){Key = PURPOSE_REQ, Value = purpose});
            }
            if(kassenzeichen != null) {
                parameters.Add(new RequestEntry(){Key = KASSENZEICHEN_REQ, Value = kassenzeichen});
            }
        }

        /// <summary>
        /// Exceptions from executeRequest are not caught. Only failures while reading the answer
        /// are rethrown as PelroFenException, with the original exception as inner exception.
        /// </summary>
        public MaestroRefundResponse execute()
        {
            JObject root = executeRequest();

            String tReference = null;
            String tMerchantTxId =  null;
            String tBackendTxId = null; 
            int? tAmountTotal = null;
            String tCurrency =  null;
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

            return new MaestroRefundResponse(tReference, tMerchantTxId, tBackendTxId, tAmountTotal, tCurrency, tResultPayment);
        }

        /// <summary>
        /// Returns the fixed request name without any field values.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MaestroRefund");

            return sb.ToString();
        }

    }

}
