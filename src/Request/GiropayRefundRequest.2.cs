/*
 * Builds and sends a refund call for an earlier transaction under a Project's merchant settings
 * and maps the JSON reply into a GiropayRefundResponse. The constructor rejects a null
 * merchantTxId, currency, purpose or reference and keeps merchantReconciliationReferenceNumber as
 * the one optional value. addParameters writes the four checked strings plus amount every time and
 * the optional value only when non-null, and getRequestUrl resolves the refund endpoint through
 * the project's merchant. execute sends through the inherited executeRequest and then reads six
 * reply fields.
 */
using ObdeRix.PelroFen.Response;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class GiropayRefundRequest : PelroFenRequest
    {
        /// <summary>
        /// Names under which each field is sent; the *_RES keys below are the names read back from
        /// the reply.
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String REFERENCE_REQ = "reference";
        protected const String MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ = "merchantReconciliationReferenceNumber";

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

        public GiropayRefundRequest(Project project,
            String merchantTxId,
            int amount,
            String currency,
            String purpose,
            String reference,
            String merchantReconciliationReferenceNumber
        ) : base(project)
        {
            // Checks stop at the first null in parameter order, so the exception names only that
            // field; amount is an int and is not range-checked, so 0 is accepted and sent.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            else
                this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
            else
                this.currency = currency;
            if (purpose == null)
            {
                throw new Exception("'purpose' is a mandatory field");
            }
            else
                this.purpose = purpose;
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            else
                this.reference = reference;
            // Null is allowed here and means the parameter is left out of the request.
            this.merchantReconciliationReferenceNumber = merchantReconciliationReferenceNumber;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropayRefundUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            // Entries are appended in a fixed order: merchantTxId, amount, currency, purpose,
            // reference, then the optional number.
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // Sent as plain decimal text, e.g. 500 becomes "500".
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
            if (merchantReconciliationReferenceNumber != null)
            {
                parameters.Add(new RequestEntry { Key = MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ, Value = merchantReconciliationReferenceNumber });
            }
        }

        /// <summary>
        /// Sends the refund and reads the reply fields; a parse failure becomes
        /// PelroFenException.
        /// </summary>
        public GiropayRefundResponse execute()
        {
            // Outside the try, so errors from sending are not wrapped in PelroFenException.
            var httpResponse = executeRequest();

            String reference = null;
            String merchantTxId = null;
            String backendTxId = null;
            int? amount = null;
            String currency = null;
            int? resultPayment = null;

            // Fields are read one by one; if any read throws, the rest are skipped and no response
            // object is built.
            try
            {
                reference = JsonTools.getString(httpResponse, REFERENCE_RES);
                merchantTxId = JsonTools.getString(httpResponse, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(httpResponse, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(httpResponse, AMOUNT_RES);
                currency = JsonTools.getString(httpResponse, CURRENCY_RES);
                resultPayment = JsonTools.getInt(httpResponse, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new GiropayRefundResponse(reference, merchantTxId, backendTxId, amount, currency, resultPayment);
        }

        /// <summary>
        /// Only a fixed label; no field values appear in it.
        /// </summary>
        public override String ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("GiropayRefund");
            return stringBuilder.ToString();
        }
    }
}
