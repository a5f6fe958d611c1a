/*
 * Captures an earlier Maestro payment identified by reference. The constructor validates and
 * stores the values. getRequestUrl and addParameters give the capture endpoint and its form
 * entries. execute sends the request through the inherited executeRequest and copies six values
 * from the JSON answer into a MaestroCaptureResponse. The protected fields are only set in the
 * constructor.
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
    public class MaestroCaptureRequest : PelroFenRequest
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
        /// merchantTxId, currency and reference are mandatory and checked in that order; the first
        /// null one throws a plain Exception. purpose and kassenzeichen are optional and stored as
        /// given. amount is stored unchecked, so a capture of 0 is accepted here.
        /// </summary>
        public MaestroCaptureRequest(Project project, String merchantTxId, int amount, String currency, String reference, String purpose, String kassenzeichen) : base(project)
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
            return getProject().getMerchant().getPelroFenUrlProvider().getMaestroCaptureUrl();
        }

        /// <summary>
        /// The four mandatory entries always come first. purpose and kassenzeichen follow only when
        /// non-null, so an absent value sends no key at all.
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
        /// executeRequest is called before the try block, so its exceptions pass through unchanged.
        /// Any exception while reading the answer becomes an PelroFenException with the original as
        /// inner exception. amount and resultPayment are read as nullable ints and handed to the
        /// response unchanged.
        /// </summary>
        public MaestroCaptureResponse execute()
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

            return new MaestroCaptureResponse(tReference, tMerchantTxId, tBackendTxId, tAmountTotal, tCurrency, tResultPayment);
        }

        /// <summary>
        /// Fixed name only; no field values appear in the text.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MaestroCapture");

            return sb.ToString();
        }

    }

}
