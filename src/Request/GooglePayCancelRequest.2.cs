/*
 * Sends a cancel call for a Google Pay payment, built the same way as the Apple Pay cancel but
 * aimed at the Google Pay cancel endpoint. The constructor requires merchantTxId and reference and
 * lets every other value be null. addParameters sends the amount only when it has a value and the
 * other optional strings only when not null. execute calls the inherited executeRequest, reads
 * seven fields from the JSON reply and returns them as a GooglePayCancelResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class GooglePayCancelRequest : PelroFenRequest
    {
        /// <summary>
        /// Keys that addParameters uses for the outgoing entries.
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
        /// reply-only.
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
        /// Nullable so that a cancel can go out without an amount; only a value that is present is
        /// sent.
        /// </summary>
        protected Int32? amount;
        protected String currency;
        protected String purpose;
        protected String reference;
        protected String kassenzeichen;
        protected String basket;
        protected String shippingInfo;

        /// <summary>
        /// Throws a plain Exception for a null merchantTxId first, then for a null reference, so
        /// with both null the message names merchantTxId. All other arguments are optional.
        /// </summary>
        public GooglePayCancelRequest(Project project,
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

            // amount, currency and purpose are stored as given; null means their keys will be
            // omitted.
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
        /// Picks the Google Pay cancel URL from the merchant's URL provider reached through the
        /// project.
        /// </summary>
        protected override String getRequestUrl()
        { 
            return getProject().getMerchant().getPelroFenUrlProvider().getGooglePayCancelUrl();
        }

        /// <summary>
        /// Entries are appended in a fixed order, with merchantTxId and reference always present.
        /// Example: amount 300 and currency "EUR" with everything else null give merchantTxId,
        /// amount "300", currency "EUR", reference.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            if (amount.HasValue)
            {
                // Only reached when amount has a value, so the text is digits and never empty.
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
			// reference is added without a test because the constructor refused null.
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
        /// The locals hide the fields of the same names, so the response reflects the server's
        /// reply, not the values this request was built with.
        /// </summary>
        public GooglePayCancelResponse execute()
        {
            JObject responseJson = executeRequest();
            String reference;
            String referenceParent;
            String merchantTxId;
            String backendTxId;
            Int32? amount;
            String currency;
            Int32? resultPayment;

            // Parsing errors are wrapped in PelroFenException, keeping the cause as the inner
            // exception.
            try {
                reference = JsonTools.getString(responseJson, REFERENCE_RES);
                referenceParent = JsonTools.getString(responseJson, REFERENCE_PARENT_RES);
                merchantTxId = JsonTools.getString(responseJson, MERCHANT_TX_ID_RES);
                backendTxId = JsonTools.getString(responseJson, BACKEND_TX_ID_RES);
                // amount and resultPayment are read with getInt into nullable integers; the rest
                // are read as strings.
                amount = JsonTools.getInt(responseJson, AMOUNT_RES);
                currency = JsonTools.getString(responseJson, CURRENCY_RES);
                resultPayment = JsonTools.getInt(responseJson, RESULT_PAYMENT_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // Arguments are passed by position, and most are strings, so their order must match
            // the response constructor.
            GooglePayCancelResponse response = new GooglePayCancelResponse(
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
        /// Returns the fixed text "GooglePayCancel" without any field values.
        /// </summary>
        override public String ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("GooglePayCancel");
            return builder.ToString(); 
        }    

    }
}
