/*
 * Sends a capture call for a Google Pay payment, mirroring the Apple Pay capture but aimed at the
 * Google Pay capture endpoint. merchantTxId, currency and reference are mandatory, and amount is a
 * plain integer that is always sent. getRequestUrl resolves the endpoint through the project's
 * merchant URL provider, and addParameters turns the stored values into key/value entries. execute
 * calls the inherited executeRequest, reads seven reply fields and returns them as a
 * GooglePayCaptureResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class GooglePayCaptureRequest : PelroFenRequest
    {
        /// <summary>
        /// Keys for each value sent by addParameters.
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
        /// Reply field names read by execute; three of them have no request counterpart.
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
        /// Non-nullable, so every capture carries an amount entry; 0 is sent as "0".
        /// </summary>
        protected Int32 amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String kassenzeichen;
        protected String basket;
        protected String shippingInfo;

        /// <summary>
        /// Validation throws a plain Exception at the first null among merchantTxId, currency and
        /// reference, checked in that order. For example, a null merchantTxId with a null currency
        /// reports merchantTxId. purpose, kassenzeichen, basket and shippingInfo may be null.
        /// </summary>
        public GooglePayCaptureRequest(Project project,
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
             
			// purpose is optional; when null its key is simply left out of the request.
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
        /// Resolves the Google Pay capture URL through the merchant reached from the project.
        /// </summary>
        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGooglePayCaptureUrl();
        }

        /// <summary>
        /// The four guaranteed values, merchantTxId, amount, currency and reference, are always
        /// added; the other four follow only when not null. Example: with basket set and the rest
        /// of the optional values null, the list holds merchantTxId, amount, currency, reference,
        /// basket.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // Example: an amount of 4200 goes out as "4200".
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
        /// Locals hide the same-named fields, so the returned response holds only values from the
        /// reply.
        /// </summary>
        public GooglePayCaptureResponse execute()
        {
            JObject responseJson = executeRequest();
            String reference = null;
            string referenceParent;
            String merchantTxId = null;
            String backendTxId = null;
            Int32? amount = null;
            String currency = null;
            Int32? resultPayment = null;

            // Any failure while reading the reply fields is turned into PelroFenException.
            try {
                reference = JsonTools.getString(responseJson, REFERENCE_RES);
                referenceParent = JsonTools.getString(responseJson, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(responseJson, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(responseJson, BACKEND_TX_ID_RES);
                // The reply's amount and resultPayment are nullable integers even though the
                // request amount is not.
                amount = JsonTools.getInt(responseJson, AMOUNT_RES);
                currency = JsonTools.getString(responseJson, CURRENCY_RES);
                resultPayment = JsonTools.getInt(responseJson, RESULT_PAYMENT_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // The response constructor is positional and most of its arguments are strings, so
            // keep this order in step with it.
            GooglePayCaptureResponse response = new GooglePayCaptureResponse(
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
        /// Returns the fixed text "GooglePayCapture", with no field values.
        /// </summary>
        override public String ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("GooglePayCapture");
            return builder.ToString(); 
        }    
    }
}
