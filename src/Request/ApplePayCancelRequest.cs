/*
 * Sends a cancel call for an Apple Pay payment. The constructor checks and stores the caller's
 * values, getRequestUrl picks the cancel endpoint from the project's merchant URL provider, and
 * addParameters turns the stored values into key/value entries. execute then calls the inherited
 * executeRequest, reads seven fields from the returned JSON object and packs them into an
 * ApplePayCancelResponse. Only merchantTxId and reference are required. Amount, currency and every
 * other value are sent only when present, and any error while reading the reply surfaces as
 * PelroFenException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class ApplePayCancelRequest : PelroFenRequest
    {
        /// <summary>
        /// Keys under which addParameters sends each stored value. The REQ set is kept apart from
        /// the RES set below even where the texts match.
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency"; 
        protected const String PURPOSE_REQ = "purpose";
        protected const String REFERENCE_REQ = "reference";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen"; 
        protected const String BASKET_REQ = "basket";
        protected const String SHIPPINGINFO_REQ = "shippingInfo";
         
        /// <summary>
        /// Field names read from the reply in execute. referenceParent, backendTxId and
        /// resultPayment appear only on the reply side.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String REFERENCE_PARENT_RES = "referenceParent";
        protected const String MERCHANT_TX_ID_RES = "merchantTxId";
        protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String AMOUNT_RES = "amount";
        protected const String CURRENCY_RES = "currency";
        protected const String RESULT_PAYMENT_RES = "resultPayment"; 
		 
        protected String merchantTxId;
        /// <summary>
        /// Nullable so that a cancel can be sent without an amount; addParameters adds the amount
        /// entry only when this has a value.
        /// </summary>
        protected Int32? amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String kassenzeichen;
        protected String basket;
        protected String shippingInfo;

        /// <summary>
        /// Checks run in parameter order and throw a plain Exception at the first missing mandatory
        /// value. With both merchantTxId and reference null, the message names merchantTxId. Every
        /// other argument may be null.
        /// </summary>
        public ApplePayCancelRequest(Project project,
                String merchantTxId,
                Int32? amount,
                String currency,
				String purpose,
                String reference,
                String kassenzeichen,
                String basket,
                String shippingInfo) : base(project)
        {
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;

            // amount, currency and purpose are stored without checks; null here means the matching
            // key is left out of the request.
            this.amount = amount;
            this.currency = currency;
            this.purpose = purpose;
            if (reference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            this.reference = reference;
            this.kassenzeichen = kassenzeichen;
            this.basket = basket;
            this.shippingInfo = shippingInfo;
        }        
        
        /// <summary>
        /// The endpoint is looked up through the project's merchant each time this is called rather
        /// than kept in the request.
        /// </summary>
        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getApplePayCancelUrl();
        }

        /// <summary>
        /// Appends entries in a fixed order: merchantTxId, amount, currency, purpose, reference,
        /// kassenzeichen, basket, shippingInfo. The two mandatory keys are always added and the
        /// rest only when set. Example: amount null, currency null, purpose "x" gives the entries
        /// merchantTxId, purpose, reference.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            if (amount.HasValue)
            {
                // Only reached when amount has a value, so ToString yields digits such as "250"
                // rather than an empty string.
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
			// No null test is needed here because the constructor refused a null reference.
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
        /// The locals below hide the fields of the same names, so the response carries the values
        /// the server sent back, not the ones this request was built with.
        /// </summary>
        public ApplePayCancelResponse execute()
        {
            JObject responseJson = executeRequest();
            String reference;
            String referenceParent;
            String merchantTxId;
            String backendTxId;
            Int32? amount;
            String currency;
            Int32? resultPayment;

            // Any failure while reading the reply fields is wrapped in PelroFenException, so
            // callers handle a single exception type for bad replies.
            try {
                reference = JsonTools.getString(responseJson, REFERENCE_RES);
                referenceParent = JsonTools.getString(responseJson, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(responseJson, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(responseJson, BACKEND_TX_ID_RES);
                // amount and resultPayment are read with getInt into nullable integers; the other
                // five are read as strings.
                amount = JsonTools.getInt(responseJson, AMOUNT_RES);
                currency = JsonTools.getString(responseJson, CURRENCY_RES);
                resultPayment = JsonTools.getInt(responseJson, RESULT_PAYMENT_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // The response constructor takes its values by position, so swapping two of the string
            // arguments would still compile but mix up the fields.
            ApplePayCancelResponse response = new ApplePayCancelResponse(
                reference,
                referenceParent,
                merchantTxId,
                backendTxId,
                amount,
                currency,
                resultPayment);

            return response;
        }        
                    
        /// <summary>
        /// Returns only the operation name, with no field values, so the text is the same for every
        /// instance.
        /// </summary>
        override public String ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("ApplePayCancel");
            return builder.ToString(); 
        }    

    }
}
