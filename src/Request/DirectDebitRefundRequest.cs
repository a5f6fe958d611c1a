/*
 * Refunds an amount against an earlier direct-debit transaction named by reference. merchantTxId,
 * currency and reference must be non-null at construction, while purpose and kassenzeichen may be
 * null and are then left out. execute sends the form and reads the reference, backendTxId, amount,
 * currency and resultPayment fields of the JSON reply into a DirectDebitRefundResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitRefundRequest : PelroFenRequest
    {

        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String REFERENCE_REQ = "reference";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

        protected const String REFERENCE_RES = "reference";
        /// <summary>
        /// The new modifier marks this as hiding any inherited BACKEND_TX_ID_RES, so execute reads
        /// the reply with this class's value.
        /// </summary>
        new protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String kassenzeichen;

	    public DirectDebitRefundRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String reference, String kassenzeichen) : base(project) {

            // The first null among merchantTxId, currency and reference raises a plain Exception,
            // and later arguments are not checked after that.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;

            // The refund amount is stored without a range check; zero or negative values are sent
            // as given.
            this.amount = amount;

            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;

            // purpose may be null; addParameters then omits it instead of sending an empty value.
            this.purpose = purpose;

            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;

            this.kassenzeichen = kassenzeichen;
        }

        public override String ToString() 
	    {
            StringBuilder sb = new StringBuilder();
            sb.Append("DirectDebitRefund");
            return sb.ToString();
	    }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitRefundUrl();
        }

        protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            // merchantTxId, amount, currency and reference are always sent, while purpose and
            // kassenzeichen appear only when non-null. An amount of 250 goes out as "250".
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = AMOUNT_REQ, Value = amount + "" });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            if (purpose != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = PURPOSE_REQ, Value = purpose });
            }
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = REFERENCE_REQ, Value = reference });

            if (kassenzeichen != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /**
         * Executes the DirectDebitRefund-Request and returns the parsed response.
         *
         * @throws PelroFenException if the response could not be parsed
         */
        public DirectDebitRefundResponse execute()
        {
            // executeRequest sits outside the try block, so its failures are not converted to
            // PelroFenException.
            Newtonsoft.Json.Linq.JObject jobj = executeRequest();

            String reference = null;
            String backendTxId;
            int? amount;
            String currency;
            int? resultPayment;
            try
            {
                reference = PelroFenRequest.JsonTools.getString(jobj, REFERENCE_RES);
                backendTxId = PelroFenRequest.JsonTools.getString(jobj, BACKEND_TX_ID_RES);
                // amount and resultPayment are nullable ints from getInt and are passed to the
                // response unchanged.
                amount = PelroFenRequest.JsonTools.getInt(jobj, AMOUNT_RES);
                currency = PelroFenRequest.JsonTools.getString(jobj, CURRENCY_RES);
                resultPayment = PelroFenRequest.JsonTools.getInt(jobj, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new DirectDebitRefundResponse(reference, backendTxId, amount, currency, resultPayment);
        }
    }
}
