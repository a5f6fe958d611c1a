/*
 * Builds and sends a capture call for an earlier transaction and maps the JSON reply, including
 * referenceParent, into a KlarnaCaptureResponse. The constructor requires merchantTxId, currency
 * and reference and stores purpose, kassenzeichen, basket and shippingInfo as optional values.
 * addParameters sends merchantTxId, amount, currency and reference every time and each optional
 * field only when non-null. getRequestUrl takes the capture endpoint from the merchant's URL
 * provider, and execute reads seven reply fields after the inherited executeRequest returns.
 */
using ObdeRix.PelroFen.Response;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class KlarnaCaptureRequest : PelroFenRequest
    {
        /// <summary>
        /// Request keys; the reply keys below add referenceParent, which the request never sends.
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String REFERENCE_REQ = "reference";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";
        protected const String BASKET_REQ = "basket";
        protected const String SHIPPINGINFO_REQ = "shippingInfo";

        protected const String REFERENCE_RES = "reference";
        protected const String REFERENCE_PARENT_RES = "referenceParent";
        protected const String MERCHANT_TX_ID_RES = "merchantTxId";
        protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment";

        protected String merchantTxId;
        /// <summary>
        /// A plain int, so an amount is always sent, 0 included.
        /// </summary>
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String kassenzeichen;
        protected String basket;
        protected String shippingInfo;

        public KlarnaCaptureRequest(Project project,
            String merchantTxId,
            int amount,
            String currency,
            String purpose,
            String reference,
            String kassenzeichen,
            String basket,
            String shippingInfo
        ) : base(project)
        {
            // Checked in the order merchantTxId, currency, reference; the first null throws and
            // stops construction.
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
            // purpose may be null here, and it is then left out of the parameters.
            this.purpose = purpose;
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            else
                this.reference = reference;
            this.kassenzeichen = kassenzeichen;
            this.basket = basket;
            this.shippingInfo = shippingInfo;
        }

        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getKlarnaCaptureUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // Always present, as decimal text: 4999 becomes "4999".
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            // Optional fields are added only when non-null, so an empty string is still sent while
            // null is dropped.
            if (purpose != null)
            {
                parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            }
            // reference always goes in, placed between the optional purpose and kassenzeichen.
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
            if (basket != null)
            {
                parameters.Add(new RequestEntry { Key = BASKET_REQ, Value = basket });
            }
            if (shippingInfo != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPINGINFO_REQ, Value = shippingInfo });
            }
        }

        /// <summary>
        /// Sends the capture and builds the response, including referenceParent; a parse failure
        /// becomes PelroFenException.
        /// </summary>
        public KlarnaCaptureResponse execute()
        {
            // Errors raised while sending are not caught here and reach the caller unchanged.
            var httpResponse = executeRequest();

            // referenceParent needs no initial value because the catch always throws, so it is
            // assigned whenever the return runs.
            String reference = null, referenceParent, merchantTxId = null, backendTxId = null, currency = null;
            int? amount = null, resultPayment = null;

            try
            {
                reference = JsonTools.getString(httpResponse, REFERENCE_RES);
                referenceParent = JsonTools.getString(httpResponse, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(httpResponse, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(httpResponse, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(httpResponse, AMOUNT_RES);
                currency = JsonTools.getString(httpResponse, CURRENCY_RES);
                // If this last read fails, the six values already read are discarded.
                resultPayment = JsonTools.getInt(httpResponse, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                // Only the reads are inside the try, so a PelroFenException thrown here always
                // comes from one of the field reads above.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new KlarnaCaptureResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
        }

        /// <summary>
        /// Fixed label only; no values.
        /// </summary>
        public override String ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("KlarnaCapture");
            return stringBuilder.ToString();
        }
    }
}
