/*
 * Builds and sends a cancel call for an earlier transaction and maps the JSON reply, which also
 * carries referenceParent, into a KlarnaCancelResponse. Only merchantTxId and reference are
 * mandatory, while amount, currency and purpose are optional here, with amount an int? for that
 * reason. addParameters always sends merchantTxId and reference and adds each other field only
 * when non-null, keeping a fixed order. execute calls the inherited executeRequest and then reads
 * seven reply fields.
 */
using ObdeRix.PelroFen.Response;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class KlarnaCancelRequest : PelroFenRequest
    {
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String REFERENCE_REQ = "reference";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";
        protected const String BASKET_REQ = "basket";
        protected const String SHIPPINGINFO_REQ = "shippingInfo";

        protected const String REFERENCE_RES = "reference";
        /// <summary>
        /// An extra reply key, passed on to the response next to reference.
        /// </summary>
        protected const String REFERENCE_PARENT_RES = "referenceParent";
        protected const String MERCHANT_TX_ID_RES = "merchantTxId";
        protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment";

        protected String merchantTxId;
        /// <summary>
        /// Nullable so a cancel can be sent without an amount; null leaves the parameter out.
        /// </summary>
        protected int? amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String kassenzeichen;
        protected String basket;
        protected String shippingInfo;

        public KlarnaCancelRequest(Project project,
            String merchantTxId,
            int? amount,
            String currency,
            String purpose,
            String reference,
            String kassenzeichen,
            String basket,
            String shippingInfo
        ) : base(project)
        {
            // Only merchantTxId and reference are checked; the other six values are stored as
            // given, null included.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            else
                this.merchantTxId = merchantTxId;
            this.amount = amount;
            this.currency = currency;
            this.purpose = purpose;
            // A null reference throws even after merchantTxId has passed, so both must be set;
            // e.g. a cancel built with only merchantTxId fails here.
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
            return getProject().getMerchant().getPelroFenUrlProvider().getKlarnaCancelUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // A set int? converts to its digits, e.g. 300 gives "300"; null skips the entry
            // instead of sending an empty value.
            if (amount != null)
            {
                parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            }
            if (currency != null)
            {
                parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            }
            if (purpose != null)
            {
                parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            }
            // reference is added between the optional fields, so the list order is fixed rather
            // than mandatory-first.
            parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = reference });
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
            // basket and shippingInfo are passed through as the caller's strings; no format is
            // checked here.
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
        /// Sends the cancel and maps the reply, including referenceParent; any parse error becomes
        /// PelroFenException.
        /// </summary>
        public KlarnaCancelResponse execute()
        {
            // Sending happens before the try, so its errors propagate unchanged.
            var httpResponse = executeRequest();

            // No initial values are needed: the catch always throws, so every local is assigned
            // once the return is reached.
            String reference, referenceParent, merchantTxId, backendTxId, currency;
            int? amount, resultPayment;

            try
            {
                reference = JsonTools.getString(httpResponse, REFERENCE_RES);
                referenceParent = JsonTools.getString(httpResponse, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(httpResponse, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(httpResponse, BACKEND_TX_ID_RES);
                amount = JsonTools.getInt(httpResponse, AMOUNT_RES);
                currency = JsonTools.getString(httpResponse, CURRENCY_RES);
                resultPayment = JsonTools.getInt(httpResponse, RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                // A failing read aborts the remaining reads and discards the values read so far.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new KlarnaCancelResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
        }

        /// <summary>
        /// Fixed label only, with no field values.
        /// </summary>
        public override String ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("KlarnaCancel");
            return stringBuilder.ToString();
        }
    }
}
