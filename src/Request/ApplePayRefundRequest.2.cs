/*
 * Sends a refund call for an Apple Pay payment. The constructor requires merchantTxId, currency
 * and reference, and stores an amount that is always sent. getRequestUrl takes the refund endpoint
 * from the project's merchant URL provider, and addParameters turns the stored values into
 * key/value entries. execute calls the inherited executeRequest, reads seven fields from the JSON
 * reply and returns them in an ApplePayRefundResponse; errors while reading the reply become
 * PelroFenException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class ApplePayRefundRequest : PelroFenRequest
    {
        /// <summary>
        /// Outgoing keys used by addParameters, one per stored value.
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
        /// Reply field names read in execute; referenceParent, backendTxId and resultPayment are
        /// read only from the reply.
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
        /// Plain Int32, so an amount entry is always present in the request; a value of 0 is sent
        /// as "0".
        /// </summary>
        protected Int32 amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String kassenzeichen;
        protected String basket;
        protected String shippingInfo;

        /// <summary>
        /// Validation stops at the first null among merchantTxId, currency and reference, in that
        /// order, with a plain Exception whose message names that field. The remaining string
        /// arguments are optional and may be null.
        /// </summary>
        public ApplePayRefundRequest(Project project,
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

            // The amount is stored as given; no range check is made before it is sent.
            this.amount = amount;
            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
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
        /// Resolves the refund endpoint through the project's merchant each time it is called.
        /// </summary>
        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getApplePayRefundUrl();
        }

        /// <summary>
        /// Entries are appended in a fixed order. The four values the constructor guarantees are
        /// always present; purpose, kassenzeichen, basket and shippingInfo are added only when not
        /// null. Example: with only the mandatory values set, the list holds merchantTxId, amount,
        /// currency, reference.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // Int32.ToString gives the digits, so 1200 becomes "1200".
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
				
			if (purpose != null)
            {
                parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose }); 
            }
			// reference was checked for null in the constructor, so it is added without a test.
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
        /// Locals named like the fields hide them inside this method, so the returned response
        /// holds the server's values, not this request's.
        /// </summary>
        public ApplePayRefundResponse execute()
        {
            JObject responseJson = executeRequest();
            string reference = null;
            String referenceParent;
            String merchantTxId = null;
            String backendTxId = null;
            Int32? amount = null;
            String currency = null;
            Int32? resultPayment = null;

            // Any failure while reading the reply is rethrown as PelroFenException so callers
            // see a single exception type.
            try {
                reference = JsonTools.getString(responseJson, REFERENCE_RES);
                referenceParent = JsonTools.getString(responseJson, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(responseJson, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(responseJson, BACKEND_TX_ID_RES);
                // amount and resultPayment are taken with getInt as nullable integers; the other
                // fields are taken as strings.
                amount = JsonTools.getInt(responseJson, AMOUNT_RES);
                currency = JsonTools.getString(responseJson, CURRENCY_RES);
                resultPayment = JsonTools.getInt(responseJson, RESULT_PAYMENT_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // The response constructor is positional; several arguments share the String type, so
            // their order must match it exactly.
            ApplePayRefundResponse response = new ApplePayRefundResponse(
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
        /// Returns the fixed text "ApplePayRefund", without any field values.
        /// </summary>
        override public String ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("ApplePayRefund");
            return builder.ToString(); 
        }    
    }
}
