/*
 * Starts a giropay payment and returns the gateway's reference and redirect values as a
 * GiropayTransactionResponse. The constructor checks and stores the caller's values. merchantTxId,
 * currency, purpose, urlRedirect and urlNotify must not be null, and type must be null, SALE or
 * AUTH. addParameters then emits the mandatory entries and every optional value that is non-null,
 * in a fixed order. The shopping cart is the only structured value: it is serialized to a JSON
 * array string and sent as one entry. execute sends the entries through the inherited
 * executeRequest and reads two reply fields.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
	/// <summary>
	/// Every optional value follows the same rule: null means the key is absent from the request.
	/// An empty string still counts as a value and is sent.
	/// </summary>
	public class GiropayTransactionRequest : PelroFenRequest
	{
        /**
         * transaction type, Sale
         */
        protected const string SALE_TYPE = "SALE";

        /**
         * transaction type, Auth (first part of capture)
         */
        protected const string AUTH_TYPE = "AUTH";

        /**
         * your giropay merchant id, register it with giropay to get one
         * 
         * Minlength: 12
         * Maxlength: 12
         * Characters: 0-9 
         */
        protected const string GIROPAY_MERCHANT_ID_REQ = "giropayMerchantId";

        /**
         * unique merchant transaction id
         * 
         * Minlength: 1
         * Maxlength: 50
         * Characters: 0-9a-zA-Z:#@=\.\-_\/
         * Whitespace are NOT allowed!!!
         * Must be unique per transaction!!!
         */
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";

        /**
         * amount in cents, e.g. 20 would represent 0.20 EUR
         * 
         * Negative numbers are NOT allowed!!!
         */
        protected const string AMOUNT_REQ = "amount";

        /**
         * currency, e.g. EUR
         * 
         * 3 lower case letter are NOT allowed!!!
         */
        protected const string CURRENCY_REQ = "currency";

        /**
         * provide a custom field to store your own additional information, e.g. order number or else
         * 
         * Minlength: 1
         * Maxlength: 100
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string PURPOSE_REQ = "purpose";

        /**
         * (optional)
         * SALE (all-in-one) or split transactions into AUTH (mark transaction for capture), CAPTURE (first part of capture), REFUND and VOID
         * 
         * only relevant for 2 stage transactions
         * Characters: SALE AUTH
         * default: SALE
         */
        protected const string TYPE_REQ = "type";


        /**
         * (optional)
         * mark the transaction as secured pre-authorized giropay payment and size the maximum possible transaction charge/amount
         * 
         * Negative numbers are NOT allowed!!!
         * size: amount*2, insufficient funds/credit check happens during /capture call
         */
        protected const string SECURED_AUTH_REQ = "securedAuth";

        /**
         * (optional, required if securedAuthEnabled, securedAuthAmount defined)
         * constraint secured pre-authorization limitations 
         * 
         * Instance of DateTime
         * Pay or cancel your retailer order until this date and time in local time (Date +T+ Time), must be at least +1 hour away from now
         * Format: YYYY-MM-DD'T'HH:mm:ss
         */
        protected const string SECURED_AUTH_UNTIL_REQ = "securedAuthUntil";



        /**
         * (optional)
         * product category
         * 
         * Minlength: 1
         * Maxlength: 30
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHOPPING_CART_TYPE_REQ = "shoppingCartType";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHIPPING_ADDRESSE_FIRST_NAME_REQ = "shippingAddresseFirstName";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHIPPING_ADDRESSE_LAST_NAME_REQ = "shippingAddresseLastName";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHIPPING_COMPANY_REQ = "shippingCompany";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ = "shippingAdditionalAddressInformation";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHIPPING_STREET_REQ = "shippingStreet";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHIPPING_STREET_NUMBER_REQ = "shippingStreetNumber";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHIPPING_ZIP_CODE_REQ = "shippingZipCode";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHIPPING_CITY_REQ = "shippingCity";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHIPPING_COUNTRY_REQ = "shippingCountry";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 100
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string SHIPPING_EMAIL_REQ = "shippingEmail";


        /**
         * (optional)
         * a reference number for the merchant any shop systems, used to tag a payment/refund to a shop system/order
         * 
         * Minlength: 1
         * Maxlength: 50
         * Characters: 0-9a-zA-Z:#@=\.\-_\/
         */
        protected const string MERCHANT_ORDER_REFERENCE_NUMBER_REQ = "merchantOrderReferenceNumber";

        /**
         * (optional)
         * shopping cart for display during payment process on giropay
         */
        protected const string CART_REQ = "cart";

        /**
         * (optional)
         * shipping receiver information
         * 
         * Minlength: 1
         * Maxlength: 32
         * Normal, Express
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string DELIVERY_TYPE_REQ = "deliveryType";



        /**
         * redirect customer browser back to this merchant URL after payment process, payment, cancel, error will transferred as query parameter paymentReference
         * 
         * Minlength: 1
         * Maxlength: 2000
         * Pattern: ^(https:\/\/)([a-zA-Z0-9\-_\.]+)*(:\/\d{3,7})*\/[a-zA-Z0-9\-_\/]*
         * HTTPS only!
         */
        protected const string URL_REDIRECT_REQ = "urlRedirect";

        /**
         * notify giropay payment result to this merchant URL, used as client / backend interface for merchant shop systems/logic
         * 
         * Minlength: 1
         * Maxlength: 2000
         * Pattern: ^(https:\/\/)([a-zA-Z0-9\-_\.]+)*(:\/\d{3,7})*\/[a-zA-Z0-9\-_\/]*
         * HTTPS only!
         */
        protected const string URL_NOTIFY_REQ = "urlNotify";

        /**
         * (optional)
         * 
         * REQUIRED for public sector
         */
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        /**
         * (optional)
         * 
         * pass the giropayCustomerId if you test cases with accounts with zero funds
         * Test cases: KK4, KK5, KK6, KK10, KD1, KD2, KD3, KD7, KD8, KD9, KF1, KF6, KF7, KF12, KF16, KF17 
         * Characters: a-z
         */
        protected const string GIROPAY_CUSTOMER_ID_REQ = "giropayCustomerId";



        /// <summary>
        /// Only these two reply fields are read. Any other data in the reply is ignored by execute.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String REDIRECT_RES = "redirect";


        /// <summary>
        /// Request values are held from construction until addParameters. Apart from the five
        /// mandatory strings and the plain int amount, each of these may be null and is then
        /// omitted from the request.
        /// </summary>
        protected String giropayMerchantId;
        protected String merchantTxId;
        /// <summary>
        /// amount is a plain int, so it is always sent, even when it is 0. There is no way to leave
        /// it out.
        /// </summary>
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String type;
        /// <summary>
        /// securedAuth is nullable so that "not given" differs from zero. A value of 0 is still
        /// sent as the text 0.
        /// </summary>
        protected int? securedAuth;
        /// <summary>
        /// securedAuthUntil is stored and sent as the caller's text. No date parsing or format
        /// check happens here, so the caller must supply the expected date-time format.
        /// </summary>
        protected String securedAuthUntil;
        protected String shoppingCartType;
        protected String shippingAddresseFirstName;
        protected String shippingAddresseLastName;
        protected String shippingCompany;
        protected String shippingAdditionalAddressInformation;
        protected String shippingStreet;
        protected String shippingStreetNumber;
        protected String shippingZipCode;
        protected String shippingCity;
        protected String shippingCountry;
        protected String shippingEmail;
        protected String merchantOrderReferenceNumber;
        /// <summary>
        /// The array reference is stored and its items are only read in addParameters. Changes made
        /// to the items after construction therefore still appear in the request.
        /// </summary>
        protected ShoppingCartItem[] cart;
        protected String deliveryType;
        protected String urlRedirect;
        protected String urlNotify;
        protected String kassenzeichen;
        protected string giropayCustomerId;

        /**
         * construct new giropay transaction request object
         * 
         * @param project the project related to this request
         * @param giropayMerchantId
         * @param merchantTxId
         * @param amount
         * @param currency
         * @param purpose
         * @param type
         * @param securedAuth
         * @param securedAuthUntil
         * @param shoppingCartType
         * @param shippingAddresseFirstName
         * @param shippingAddresseLastName
         * @param shippingCompany
         * @param shippingAdditionalAddressInformation
         * @param shippingStreet
         * @param shippingStreetNumber
         * @param shippingZipCode
         * @param shippingCity
         * @param shippingCountry
         * @param shippingEmail
         * @param merchantOrderReferenceNumber
         * @param cart
         * @param deliveryType
         * @param urlRedirect
         * @param urlNotify
         * @param kassenzeichen
         * @param giropayCustomerId
         */
        public GiropayTransactionRequest(Project project, String giropayMerchantId, String merchantTxId, int amount, String currency, String purpose, String type, int? securedAuth, String securedAuthUntil, String shoppingCartType, String shippingAddresseFirstName, String shippingAddresseLastName, String shippingCompany, String shippingAdditionalAddressInformation, String shippingStreet, String shippingStreetNumber, String shippingZipCode, String shippingCity, String shippingCountry, String shippingEmail, String merchantOrderReferenceNumber, ShoppingCartItem[] cart, String deliveryType, String urlRedirect, String urlNotify, String kassenzeichen, String giropayCustomerId) :base(project)
		{
            // giropayMerchantId is stored without a null check and is only sent when it is set.
            this.giropayMerchantId = giropayMerchantId;
            // The mandatory checks run in parameter order, so when several values are null the
            // first one in the list is the one reported.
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
            if (purpose == null)
            {
                throw new Exception("'purpose' is a mandatory field");
            }
            this.purpose = purpose;
            // string.Equals is case-sensitive here, so "sale" or "Auth" is rejected with "'type'
            // is unknown". A null type passes, and addParameters then omits the key.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE))
            {
                throw new Exception("'type' is unknown");
            }
            this.type = type;
            // Optional values from securedAuth through deliveryType are stored without any length,
            // character or format check.
            this.securedAuth = securedAuth;
            this.securedAuthUntil = securedAuthUntil;
            this.shoppingCartType = shoppingCartType;
            this.shippingAddresseFirstName = shippingAddresseFirstName;
            this.shippingAddresseLastName = shippingAddresseLastName;
            this.shippingCompany = shippingCompany;
            this.shippingAdditionalAddressInformation = shippingAdditionalAddressInformation;
            this.shippingStreet = shippingStreet;
            this.shippingStreetNumber = shippingStreetNumber;
            this.shippingZipCode = shippingZipCode;
            this.shippingCity = shippingCity;
            this.shippingCountry = shippingCountry;
            this.shippingEmail = shippingEmail;
            this.merchantOrderReferenceNumber = merchantOrderReferenceNumber;
            this.cart = cart;
            this.deliveryType = deliveryType;
            // The URL checks come after the optional values are stored. A throw here still aborts
            // construction, so the partly filled object is never returned to the caller.
            if (urlRedirect == null)
            {
                throw new Exception("'urlRedirect' is a mandatory field");
            }
            this.urlRedirect = urlRedirect;
            if (urlNotify == null)
            {
                throw new Exception("'urlNotify' is a mandatory field");
            }
            this.urlNotify = urlNotify;
            this.kassenzeichen = kassenzeichen;
            this.giropayCustomerId = giropayCustomerId;
        }

        override protected String getRequestUrl()
        {
            // Picks the plain transaction endpoint from the merchant's URL provider. The ID-based
            // variant uses a different provider method.
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropayTransactionUrl();
        }

        override protected void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            // Entries are appended in a fixed order. For each optional value only null is skipped,
            // so an empty string is still sent as an empty value.
            if (giropayMerchantId != null)
            {
                parameters.Add(new RequestEntry() { Key = GIROPAY_MERCHANT_ID_REQ, Value = giropayMerchantId });
            }
            parameters.Add(new RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // The amount goes out as decimal digits. For example, 1000 cents is sent as 1000.
            parameters.Add(new RequestEntry() { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry() { Key = PURPOSE_REQ, Value = purpose });
            if (type != null)
            {
                parameters.Add(new RequestEntry() { Key = TYPE_REQ, Value = type });
            }
            // A nullable int compared with null checks whether it has a value, so the .Value read
            // below cannot throw.
            if (securedAuth != null)
            {
                // For example, a securedAuth of 5000 is sent as the text 5000.
                parameters.Add(new RequestEntry() { Key = SECURED_AUTH_REQ, Value = securedAuth.Value.ToString() });
            }
            if (securedAuthUntil != null)
            {
                parameters.Add(new RequestEntry() { Key = SECURED_AUTH_UNTIL_REQ, Value = securedAuthUntil });
            }
            if (shoppingCartType != null)
            {
                parameters.Add(new RequestEntry() { Key = SHOPPING_CART_TYPE_REQ, Value = shoppingCartType });
            }
            if (shippingAddresseFirstName != null)
            {
                parameters.Add(new RequestEntry() { Key = SHIPPING_ADDRESSE_FIRST_NAME_REQ, Value = shippingAddresseFirstName });
            }
            if (shippingAddresseLastName != null)
            {
                parameters.Add(new RequestEntry() { Key = SHIPPING_ADDRESSE_LAST_NAME_REQ, Value = shippingAddresseLastName });
            }
            if (shippingCompany != null)
            {
                parameters.Add(new RequestEntry() { Key = SHIPPING_COMPANY_REQ, Value = shippingCompany });
            }
            if (shippingAdditionalAddressInformation != null)
            {
                parameters.Add(new RequestEntry() { Key = SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ, Value = shippingAdditionalAddressInformation });
            }
            if (shippingStreet != null)
            {
                parameters.Add(new RequestEntry() { Key = SHIPPING_STREET_REQ, Value = shippingStreet });
            }
            if (shippingStreetNumber != null)
            {
                parameters.Add(new RequestEntry() { Key = SHIPPING_STREET_NUMBER_REQ, Value = shippingStreetNumber });
            }
            if (shippingZipCode != null)
            {
                parameters.Add(new RequestEntry() { Key = SHIPPING_ZIP_CODE_REQ, Value = shippingZipCode });
            }
            if (shippingCity != null)
            {
                parameters.Add(new RequestEntry() { Key = SHIPPING_CITY_REQ, Value = shippingCity });
            }
            if (shippingCountry != null)
            {
                parameters.Add(new RequestEntry() { Key = SHIPPING_COUNTRY_REQ, Value = shippingCountry });
            }
            if (shippingEmail != null)
            {
                parameters.Add(new RequestEntry() { Key = SHIPPING_EMAIL_REQ, Value = shippingEmail });
            }
            if (merchantOrderReferenceNumber != null)
            {
                parameters.Add(new RequestEntry() { Key = MERCHANT_ORDER_REFERENCE_NUMBER_REQ, Value = merchantOrderReferenceNumber });
            }
            // An empty array is treated like null: no cart key is sent at all.
            if (cart != null && cart.Length > 0)
            {
                // Each item becomes one JSON object. name and quantity are always written, while
                // ean and grossAmount are written only when set. For example, an item named Pen
                // with quantity 2, grossAmount 350 and no ean becomes an object with keys name,
                // quantity and grossAmount, and no ean key.
                JArray cartAry = new JArray();
                for (int i = 0; i < cart.Length; i++)
                {
                    ShoppingCartItem item = cart[i];
                    JObject itemObj = new JObject();
                    itemObj.Add("name", item.Name);
                    String ean = item.Ean;
                    if (ean != null)
                    {
                        itemObj.Add("ean", ean);
                    }
                    // quantity is always written, even when it is 0.
                    itemObj.Add("quantity", new JValue(item.Quantity));
                    // grossAmount is read once into a local so that the null test and the value
                    // used refer to the same reading.
                    int? grossAmount = item.GrossAmount;
                    if (grossAmount != null)
                    {
                        // JValue's integer constructor takes it as a long, so it serializes as a
                        // JSON integer such as 350 rather than as text.
                        itemObj.Add("grossAmount", new JValue(grossAmount.Value));
                    }
                    // Items keep their array order in the JSON array.
                    cartAry.Add(itemObj);
                }
                // The whole array is serialized with JToken.ToString, which produces indented
                // JSON, and travels as a single string entry under the cart key.
                parameters.Add(new RequestEntry() { Key = CART_REQ, Value = cartAry.ToString() });
            }
            // deliveryType is sent as given, with no check against any list of allowed values.
            if (deliveryType != null)
            {
                parameters.Add(new RequestEntry() { Key = DELIVERY_TYPE_REQ, Value = deliveryType });
            }
            // The two URLs were checked for null in the constructor, so they are added
            // unconditionally.
            parameters.Add(new RequestEntry() { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry() { Key = URL_NOTIFY_REQ, Value = urlNotify });
            // kassenzeichen and giropayCustomerId are the last optional entries. Each is sent only
            // when non-null.
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry() { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
            if (giropayCustomerId != null)
            {
                parameters.Add(new RequestEntry() { Key = GIROPAY_CUSTOMER_ID_REQ, Value = giropayCustomerId });
            }
        }

        /**
         * execute the request and parse response into giropay transaction response object
         * 
         * @return giropay transaction response object
         * 
         * @throws PelroFenException
         */
        public GiropayTransactionResponse execute()
        {
            // The reply is read only after executeRequest returns. Errors raised inside it are not
            // caught here.
            JObject jsonObj = executeRequest();
            string reference = null;
            string redirect = null;
            try
            {
                // Only the reference and redirect values are read. A failure reading either one is
                // rethrown as a PelroFenException with the original as the inner exception.
                reference = JsonTools.getString(jsonObj, REFERENCE_RES);
                redirect = JsonTools.getString(jsonObj, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new GiropayTransactionResponse(reference, redirect);
        }


        /// <summary>
        /// Fixed label only; no amount, identifiers or URLs are included.
        /// </summary>
        override public String ToString()
        {
            StringBuilder retval = new StringBuilder();
            retval.Append("GiropayTransaction");
            return retval.ToString();
        }

    }
}
