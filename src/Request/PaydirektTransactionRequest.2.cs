/*
 * Starts a Paydirekt payment. The constructor takes a long list of values, checks which ones must
 * be present for the given transaction type and shopping cart type, and keeps them in fields.
 * addParameters writes the fields in a fixed order as key/value entries, skips every optional one
 * that is null, and packs the cart items into one JSON array string. execute calls the inherited
 * executeRequest and builds a PaydirektTransactionResponse from the reference and redirect in the
 * answer. The URL is taken from the project's merchant URL provider.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
namespace ObdeRix.PelroFen.Request
{
    public class PaydirektTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// These are the accepted values of type. null is also accepted, and every check in the
        /// constructor treats it like SALE.
        /// </summary>
        protected const string SALE_TYPE = "SALE";
        protected const string AUTH_TYPE = "AUTH";

        /// <summary>
        /// These are the accepted values of shoppingCartType. null is also accepted and then counts
        /// as PHYSICAL, DIGITAL and MIXED at once, so it triggers every shipping check in the
        /// constructor.
        /// </summary>
        protected const string PHYSICAL_SHOPPING_CART_TYPE = "PHYSICAL";
        protected const string DIGITAL_SHOPPING_CART_TYPE = "DIGITAL";
        protected const string MIXED_SHOPPING_CART_TYPE = "MIXED";
        protected const string ANONYMOUS_DONATION_SHOPPING_CART_TYPE = "ANONYMOUS_DONATION";
        protected const string AUTHORITIES_PAYMENT_SHOPPING_CART_TYPE = "AUTHORITIES_PAYMENT";

        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string TYPE_REQ = "type";
        protected const string SHOPPING_CART_TYPE_REQ = "shoppingCartType";
        protected const string SECURED_AUTH_REQ = "securedAuth";
        protected const string SECURED_AUTH_UNTIL_REQ = "securedAuthUntil";
        protected const string CUSTOMER_ID_REQ = "customerId";
        protected const string SHIPPING_AMOUNT_REQ = "shippingAmount";
        protected const string SHIPPING_ADDRESSE_FIRST_NAME_REQ = "shippingAddresseFirstName";
        protected const string SHIPPING_ADDRESSE_LAST_NAME_REQ = "shippingAddresseLastName";
        protected const string SHIPPING_COMPANY_REQ = "shippingCompany";
        protected const string SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ = "shippingAdditionalAddressInformation";
        protected const string SHIPPING_STREET_REQ = "shippingStreet";
        protected const string SHIPPING_STREET_NUMBER_REQ = "shippingStreetNumber";
        protected const string SHIPPING_ZIP_CODE_REQ = "shippingZipCode";
        protected const string SHIPPING_CITY_REQ = "shippingCity";
        protected const string SHIPPING_COUNTRY_REQ = "shippingCountry";
        protected const string SHIPPING_EMAIL_REQ = "shippingEmail";
        protected const string MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ = "merchantReconciliationReferenceNumber";
        protected const string ORDER_AMOUNT_REQ = "orderAmount";
        protected const string ORDER_ID_REQ = "orderId";
        protected const string CART_REQ = "cart";
        protected const string INVOICE_ID_REQ = "invoiceId";
        protected const string CUSTOMER_MAIL_REQ = "customerMail";
        protected const string MINIMUM_AGE_REQ = "minimumAge";
        protected const string URL_REDIRECT_REQ = "urlRedirect";
        protected const string URL_NOTIFY_REQ = "urlNotify";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        protected const string REFERENCE_RES = "reference";
        protected const string REDIRECT_RES = "redirect";

        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String type;
        /// <summary>
        /// securedAuth and the other int? fields are optional numbers. A null one is left out of
        /// the request, and a set one is sent as its decimal text.
        /// </summary>
        protected int? securedAuth;
        protected String securedAuthUntil;
        protected String shoppingCartType;
        protected String customerId;
        protected int? shippingAmount;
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
        protected String merchantReconciliationReferenceNumber;
        protected int? orderAmount;
        protected String orderId;
        /// <summary>
        /// Cart items are kept as given and turned into JSON only in addParameters. A null or empty
        /// array sends no cart entry.
        /// </summary>
        protected ShoppingCartItem[] cart;
        protected String invoiceId;
        protected String customerMail;
        protected int? minimumAge;
        protected String urlRedirect;
        protected String urlNotify;
        protected String kassenzeichen;

        /// <summary>
        /// Checks run in parameter order and throw a plain Exception at the first failure.
        /// merchantTxId, currency, purpose, orderId, urlRedirect and urlNotify are always required,
        /// and the other requirements depend on type and shoppingCartType. The comparisons use
        /// string Equals, which is exact and case-sensitive, so "sale" is rejected as unknown.
        /// </summary>
        public PaydirektTransactionRequest(Project project, String merchantTxId, int amount, String currency, String purpose, String type, int? securedAuth, String securedAuthUntil, String shoppingCartType, String customerId, int? shippingAmount, String shippingAddresseFirstName, String shippingAddresseLastName, String shippingCompany, String shippingAdditionalAddressInformation, String shippingStreet, String shippingStreetNumber, String shippingZipCode, String shippingCity, String shippingCountry, String shippingEmail, String merchantReconciliationReferenceNumber, int? orderAmount, String orderId, ShoppingCartItem[] cart, String invoiceId, String customerMail, int? minimumAge, String urlRedirect, String urlNotify, String kassenzeichen)
            : base(project)
        {
            if (merchantTxId == null) throw new Exception("'merchantTxId' is a mandatory field");
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null) throw new Exception("'currency' is a mandatory field");
            this.currency = currency;
            if (purpose == null) throw new Exception("'purpose' is a mandatory field");
            this.purpose = purpose;
            // type must be null, "SALE" or "AUTH". Any other value stops construction here.
            if (!(type == null || type.Equals(SALE_TYPE) || type.Equals(AUTH_TYPE))) throw new Exception("'type' is unknown");
            this.type = type;
            this.securedAuth = securedAuth;
            this.securedAuthUntil = securedAuthUntil;
            // shoppingCartType must be null or one of the five constants. It is validated before
            // any shipping field because every shipping rule below branches on it.
            if (!(shoppingCartType == null || shoppingCartType.Equals(PHYSICAL_SHOPPING_CART_TYPE) || shoppingCartType.Equals(DIGITAL_SHOPPING_CART_TYPE) || shoppingCartType.Equals(MIXED_SHOPPING_CART_TYPE) || shoppingCartType.Equals(ANONYMOUS_DONATION_SHOPPING_CART_TYPE) || shoppingCartType.Equals(AUTHORITIES_PAYMENT_SHOPPING_CART_TYPE))) throw new Exception("'shoppingCartType' is unknown");
            this.shoppingCartType = shoppingCartType;
            this.customerId = customerId;
            this.shippingAmount = shippingAmount;
            // The recipient's first and last name are required for null, PHYSICAL, DIGITAL and
            // MIXED carts. They are optional for ANONYMOUS_DONATION and AUTHORITIES_PAYMENT.
            if (shoppingCartType == null || shoppingCartType.Equals(PHYSICAL_SHOPPING_CART_TYPE) || shoppingCartType.Equals(DIGITAL_SHOPPING_CART_TYPE) || shoppingCartType.Equals(MIXED_SHOPPING_CART_TYPE))
            {
                if (shippingAddresseFirstName == null) throw new Exception("'shippingAddresseFirstName' is a mandatory field");
                this.shippingAddresseFirstName = shippingAddresseFirstName;
                if (shippingAddresseLastName == null) throw new Exception("'shippingAddresseLastName' is a mandatory field");
                this.shippingAddresseLastName = shippingAddresseLastName;
            }
            else
            {
                this.shippingAddresseFirstName = shippingAddresseFirstName;
                this.shippingAddresseLastName = shippingAddresseLastName;
            }
            this.shippingCompany = shippingCompany;
            this.shippingAdditionalAddressInformation = shippingAdditionalAddressInformation;
            this.shippingStreet = shippingStreet;
            this.shippingStreetNumber = shippingStreetNumber;
            // Zip code, city and country are required only for null, PHYSICAL and MIXED carts, so
            // a DIGITAL cart needs names but no postal address. Street and street number are never
            // checked.
            if (shoppingCartType == null || shoppingCartType.Equals(PHYSICAL_SHOPPING_CART_TYPE) || shoppingCartType.Equals(MIXED_SHOPPING_CART_TYPE))
            {
                if (shippingZipCode == null) throw new Exception("'shippingZipCode' is a mandatory field");
                this.shippingZipCode = shippingZipCode;
                if (shippingCity == null) throw new Exception("'shippingCity' is a mandatory field");
                this.shippingCity = shippingCity;
                if (shippingCountry == null) throw new Exception("'shippingCountry' is a mandatory field");
                this.shippingCountry = shippingCountry;
            }
            else
            {
                this.shippingZipCode = shippingZipCode;
                this.shippingCity = shippingCity;
                this.shippingCountry = shippingCountry;
            }
            // shippingEmail is required only for null and DIGITAL carts. For example, a MIXED cart
            // with type AUTH must supply names, zip, city and country, but may leave the email,
            // invoiceId and customerMail null.
            if (shoppingCartType == null || shoppingCartType.Equals(DIGITAL_SHOPPING_CART_TYPE))
            {
                if (shippingEmail == null) throw new Exception("'shippingEmail' is a mandatory field");
                this.shippingEmail = shippingEmail;
            }
            else
            {
                this.shippingEmail = shippingEmail;
            }
            // The reconciliation reference number is kept for a SALE or null type. With AUTH, a
            // non-null value throws, and a null one leaves the field null.
            if (type == null || type.Equals(SALE_TYPE))
            {
                this.merchantReconciliationReferenceNumber = merchantReconciliationReferenceNumber;
            }
            else if (merchantReconciliationReferenceNumber != null)
            {
                throw new Exception("'merchantReconciliationReferenceNumber' is not allowed by 'AUTH_TYPE'");
            }
            this.orderAmount = orderAmount;
            if (orderId == null) throw new Exception("'orderId' is a mandatory field");
            this.orderId = orderId;
            this.cart = cart;
            // invoiceId and customerMail are required for SALE and for a null type, and optional
            // for AUTH.
            if (type == null || type.Equals(SALE_TYPE))
            {
                if (invoiceId == null) throw new Exception("'invoiceId' is a mandatory field");
                this.invoiceId = invoiceId;
                if (customerMail == null) throw new Exception("'customerMail' is a mandatory field");
                this.customerMail = customerMail;
            }
            else
            {
                this.invoiceId = invoiceId;
                this.customerMail = customerMail;
            }
            this.minimumAge = minimumAge;
            if (urlRedirect == null) throw new Exception("'urlRedirect' is a mandatory field");
            this.urlRedirect = urlRedirect;
            if (urlNotify == null) throw new Exception("'urlNotify' is a mandatory field");
            this.urlNotify = urlNotify;
            this.kassenzeichen = kassenzeichen;
        }
        /// <summary>
        /// The endpoint is looked up on every call through the project, its merchant and that
        /// merchant's URL provider.
        /// </summary>
        protected override String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getPaydirektTransactionUrl();
        }

        /// <summary>
        /// Entries are added in a fixed order. The four unconditional entries at the top, plus
        /// orderId, urlRedirect and urlNotify, are exactly the fields the constructor always
        /// rejects when null. Every other entry appears only when its field is not null, so an
        /// optional field never produces an entry holding null.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry() { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry() { Key = PURPOSE_REQ, Value = purpose });
            if (type != null) parameters.Add(new RequestEntry() { Key = TYPE_REQ, Value = type });
            // Value is read only behind the null check, because reading Value on a null int?
            // throws. A securedAuth of 2 is sent as "2".
            if (securedAuth != null) parameters.Add(new RequestEntry() { Key = SECURED_AUTH_REQ, Value = securedAuth.Value.ToString() });
            if (securedAuthUntil != null) parameters.Add(new RequestEntry() { Key = SECURED_AUTH_UNTIL_REQ, Value = securedAuthUntil });
            if (shoppingCartType != null) parameters.Add(new RequestEntry() { Key = SHOPPING_CART_TYPE_REQ, Value = shoppingCartType });
            if (customerId != null) parameters.Add(new RequestEntry() { Key = CUSTOMER_ID_REQ, Value = customerId });
            if (shippingAmount != null) parameters.Add(new RequestEntry() { Key = SHIPPING_AMOUNT_REQ, Value = shippingAmount.Value.ToString() });
            if (shippingAddresseFirstName != null) parameters.Add(new RequestEntry() { Key = SHIPPING_ADDRESSE_FIRST_NAME_REQ, Value = shippingAddresseFirstName });
            if (shippingAddresseLastName != null) parameters.Add(new RequestEntry() { Key = SHIPPING_ADDRESSE_LAST_NAME_REQ, Value = shippingAddresseLastName });
            if (shippingCompany != null) parameters.Add(new RequestEntry() { Key = SHIPPING_COMPANY_REQ, Value = shippingCompany });
            if (shippingAdditionalAddressInformation != null) parameters.Add(new RequestEntry() { Key = SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ, Value = shippingAdditionalAddressInformation });
            if (shippingStreet != null) parameters.Add(new RequestEntry() { Key = SHIPPING_STREET_REQ, Value = shippingStreet });
            if (shippingStreetNumber != null) parameters.Add(new RequestEntry() { Key = SHIPPING_STREET_NUMBER_REQ, Value = shippingStreetNumber });
            if (shippingZipCode != null) parameters.Add(new RequestEntry() { Key = SHIPPING_ZIP_CODE_REQ, Value = shippingZipCode });
            if (shippingCity != null) parameters.Add(new RequestEntry() { Key = SHIPPING_CITY_REQ, Value = shippingCity });
            if (shippingCountry != null) parameters.Add(new RequestEntry() { Key = SHIPPING_COUNTRY_REQ, Value = shippingCountry });
            if (shippingEmail != null) parameters.Add(new RequestEntry() { Key = SHIPPING_EMAIL_REQ, Value = shippingEmail });
            if (merchantReconciliationReferenceNumber != null) parameters.Add(new RequestEntry() { Key = MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ, Value = merchantReconciliationReferenceNumber });
            if (orderAmount != null) parameters.Add(new RequestEntry() { Key = ORDER_AMOUNT_REQ, Value = orderAmount.Value.ToString() });
            parameters.Add(new RequestEntry() { Key = ORDER_ID_REQ, Value = orderId });
            // The whole cart is sent as one entry whose value is the text of a JSON array. A null
            // or empty array adds no entry.
            if (cart != null && cart.Length > 0)
            {
                JArray cartArray = new JArray();
                for (int index = 0; index < cart.Length; index++)
                {
                    ShoppingCartItem item = cart[index];
                    // Each item becomes one JSON object. name and quantity are always written,
                    // while ean and grossAmount are added only when they are not null.
                    JObject json = new JObject();
                    json.Add("name", item.Name);
                    if (item.Ean != null) json.Add("ean", item.Ean);
                    json.Add("quantity", new JValue(item.Quantity));
                    if (item.GrossAmount != null) json.Add("grossAmount", new JValue(item.GrossAmount.Value));
                    cartArray.Add(json);
                }
                // The array's ToString text is used as the entry value, so the cart travels as
                // JSON inside a plain string parameter.
                parameters.Add(new RequestEntry() { Key = CART_REQ, Value = cartArray.ToString() });
            }

            // invoiceId and customerMail are tested here because the constructor lets them be null
            // when type is AUTH.
            if (invoiceId != null) parameters.Add(new RequestEntry() { Key = INVOICE_ID_REQ, Value = invoiceId });
            if (customerMail != null) parameters.Add(new RequestEntry() { Key = CUSTOMER_MAIL_REQ, Value = customerMail });
            if (minimumAge != null) parameters.Add(new RequestEntry() { Key = MINIMUM_AGE_REQ, Value = minimumAge.Value.ToString() });
            // No null test is needed here, because the constructor rejects a null urlRedirect or
            // urlNotify.
            parameters.Add(new RequestEntry() { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry() { Key = URL_NOTIFY_REQ, Value = urlNotify });
            if (kassenzeichen != null) parameters.Add(new RequestEntry() { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
        }

        public PaydirektTransactionResponse execute()
        {
            // Only reference and redirect are read from the answer. Read failures are wrapped in
            // PelroFenException.
            JObject jsonObject = executeRequest();
            String reference = null;
            String redirect = null;
            try
            {
                reference = JsonTools.getString(jsonObject, REFERENCE_RES);
                redirect = JsonTools.getString(jsonObject, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new PaydirektTransactionResponse(reference, redirect);
        }

        /// <summary>
        /// Returns only the operation name. No field, such as the shipping address or customer
        /// mail, appears in the text.
        /// </summary>
        public override String ToString()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.Append("PaydirektTransaction");
            return buffer.ToString();
        }
    }
}
