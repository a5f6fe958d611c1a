/*
 * Sends a capture call for an Apple Pay payment. It keeps the same layout as the cancel request,
 * but merchantTxId, currency and reference are mandatory and amount is a plain integer that is
 * always sent. The constructor validates and stores the values, and getRequestUrl resolves the
 * capture endpoint through the project's merchant URL provider. addParameters lists the values as
 * key/value entries. execute runs the inherited executeRequest, reads seven reply fields and
 * returns them as an ApplePayCaptureResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class ApplePayCaptureRequest : PelroFenRequest
    {
        /// <summary>
        /// Keys for the outgoing entries built in addParameters.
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
        /// Names of the reply fields read in execute; three of them, referenceParent, backendTxId
        /// and resultPayment, have no request counterpart.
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
        /// A non-nullable Int32, so there is no way to leave the amount out; any value, 0 included,
        /// is sent as its digits.
        /// </summary>
        protected Int32 amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String kassenzeichen;
        protected String basket;
        protected String shippingInfo;

        /// <summary>
        /// Throws a plain Exception at the first null among merchantTxId, currency and reference,
        /// checked in that order. For example, a null currency together with a null reference gives
        /// the currency message. purpose, kassenzeichen, basket and shippingInfo may be null.
        /// </summary>
        public ApplePayCaptureRequest(Project project,
                String merchantTxId,
                Int32 amount,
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

            this.amount = amount;
            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;
             
			// purpose is optional here; a null value only drops its key from the request.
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
        /// The capture URL comes from the merchant's URL provider reached through the project.
        /// </summary>
        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getApplePayCaptureUrl();
        }

        /// <summary>
        /// merchantTxId, amount, currency and reference are always added, since the constructor
        /// guarantees them. purpose, kassenzeichen, basket and shippingInfo follow only when not
        /// null, and the order stays as written.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // Example: an amount of 1500 is sent as the text "1500".
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
				
			if (purpose != null)
            {
                parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose }); 
            }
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
        /// The locals hide the fields of the same names, so every value in the response comes from
        /// the reply, not from this request.
        /// </summary>
        public ApplePayCaptureResponse execute()
        {
            JObject responseJson = executeRequest();
            String reference = null;
            String referenceParent;
            String merchantTxId = null;
            String backendTxId = null;
            Int32? amount = null;
            String currency = null;
            Int32? resultPayment = null;

            // Parse errors are rethrown as PelroFenException with the original exception as
            // the inner exception.
            try {
                reference = JsonTools.getString(responseJson, REFERENCE_RES);
                referenceParent = JsonTools.getString(responseJson, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(responseJson, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(responseJson, BACKEND_TX_ID_RES);
                // The reply's amount and resultPayment come back as nullable integers even though
                // the request amount is not nullable.
                amount = JsonTools.getInt(responseJson, AMOUNT_RES);
                currency = JsonTools.getString(responseJson, CURRENCY_RES);
                resultPayment = JsonTools.getInt(responseJson, RESULT_PAYMENT_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // Arguments are positional; keep them in the order the response constructor expects,
            // because several share the String type and a swap would compile.
            ApplePayCaptureResponse response = new ApplePayCaptureResponse(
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
        /// Yields the fixed text "ApplePayCapture" with no field values.
        /// </summary>
        override public String ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("ApplePayCapture");
            return builder.ToString(); 
        }    
    }
}
