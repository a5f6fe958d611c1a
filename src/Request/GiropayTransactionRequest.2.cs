using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// giropay
    /// With the service giropay – online transfer payment you have the possibility to instantly and securely receive direct payments. So the giropay payment gets credited directly to yours and subsequently debited to the customers account.
    /// </summary>
    public class GiropayTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// giropay merchant ID<br/>
        /// Required as an additional parameter, if the “giropayMerchantId” could could not be determined by the Interfacecredentials (i.e. modul&shop or via the giropay portal).
        /// </summary>
        protected const string GIROPAY_MERCHANT_ID_REQ = "giropayMerchantId";

        /// <summary>
        /// Transaction ID assigned by the merchant. It has to be unique for each transaction.<br/>
        /// Used characters: (a-z),(A-Z) and (0-9)
        /// </summary>
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";

        /// <summary>
        /// Amount (in minor currency unit e.g. cent)
        /// </summary>
        protected const string AMOUNT_REQ = "amount";

        /// <summary>
        /// Currency code (ISO Code i.e. EUR)
        /// </summary>
        protected const string CURRENCY_REQ = "currency";

        /// <summary>
        /// Transaction description i.e. Invoice Nr. 11223344
        /// Used characters: (a-z),(A-Z), (0-9) and /-?:().+,space
        /// Normally on bank account statements this is the reference.
        /// </summary>
        protected const string PURPOSE_REQ = "purpose";

        /// <summary>
        /// Shopping cart type (S = Shopping cart, G = Goods, D = Services). This must be filled in when using Customer Protection.&lt;br&gt; Used characters: capital letters S, G, und D.
        /// </summary>
        protected const string SHOPPING_CART_TYPE_REQ = "shoppingCartType";

        /// <summary>
        /// The first name specified in the delivery address entered by shop customer during their order.
        /// </summary>
        protected const string SHIPPING_ADDRESSE_FIRST_NAME_REQ = "shippingAddresseFirstName";

        /// <summary>
        /// The last name specified in the delivery address entered by shop customer during their order. For same first and last address names please submit an empty space as value.
        /// </summary>
        protected const string SHIPPING_ADDRESSE_LAST_NAME_REQ = "shippingAddresseLastName";

        /// <summary>
        /// Company specified in the billing address that was entered by the online shop customer during the order.
        /// </summary>
        protected const string SHIPPING_COMPANY_REQ = "shippingCompany";

        /// <summary>
        /// Additional specification on the delivery address entered by the online shop customer during the order.
        /// </summary>
        protected const string SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ = "shippingAdditionalAddressInformation";

        /// <summary>
        /// Street of biller as specified in the delivery address entered by online shop customer during the order.
        /// </summary>
        protected const string SHIPPING_STREET_REQ = "shippingStreet";

        /// <summary>
        /// House number of recipient as specified in the delivery address entered by the online shop customer during the order.
        /// </summary>
        protected const string SHIPPING_STREET_NUMBER_REQ = "shippingStreetNumber";

        /// <summary>
        /// Postal code is specified in the delivery address that was entered by the online shop customer during the order.
        /// </summary>
        protected const string SHIPPING_ZIP_CODE_REQ = "shippingZipCode";

        /// <summary>
        /// City specified in the delivery address entered by the online shop customer during the order.
        /// </summary>
        protected const string SHIPPING_CITY_REQ = "shippingCity";

        /// <summary>
        /// Country specified in the delivery address entered by the online shop customer during the order
        /// </summary>
        protected const string SHIPPING_COUNTRY_REQ = "shippingCountry";

        /// <summary>
        /// Email address of recipient as specified in the delivery address entered by online shop customer during the order.
        /// </summary>
        protected const string SHIPPING_EMAIL_REQ = "shippingEmail";

        /// <summary>
        /// Customer reference number assigned by the merchant. For this transaction.
        /// </summary>
        protected const string MERCHANT_ORDER_REFERENCE_NUMBER_REQ = "merchantOrderReferenceNumber";

        /// <summary>
        /// JSON-Array with containing JSON-Objects
        /// 
        /// <pre>
        /// {@code
        /// {
        ///   "name": "Namen des Artikels, ASCII Coded", 
        ///   "ean": "EAN des Artikels",
        ///   "quantity": 2,
        ///   "grossAmount": 250
        /// }
        /// }
        /// </pre>
        /// </summary>
        protected const string CART_REQ = "cart";

        /// <summary>
        /// Delivery type (optional)
        /// 
        /// <ul>
        /// <li>“U”: delivery<br/>Shopping goods that require being physically transported. Examples: books, clothes, or vases.</li>
        /// <li>“R”: receipt<br/>Shopping cart goods that require being physically picked up at, for example, a pickup station. “Click & Collect” is an example of this type of delivery.</li>
        /// <li>“O”: products/stuff that can be ordered online<br/>Shopping goods that are available online. No physical object exists.</li>
        /// <li>“D”: digital<br/>Shopping goods that are digitally produced. No physical object exists. Examples: eBooks, online libraries for music, or consulting.</li>
        /// <li>“S”: service<br/>Shopping goods that are services, not products. No physical object exists. Examples: embroidery, ironing, or other services.</li>
        /// </ul>
        /// </summary>
        protected const string DELIVERY_TYPE_REQ = "deliveryType";

        /// <summary>
        /// Backlink URL for redirection to the shop (verification status or error message)
        /// </summary>
        protected const string URL_REDIRECT_REQ = "urlRedirect";

        /// <summary>
        /// Direct URL for notification of transaction status changes (optional)
        /// </summary>
        protected const string URL_NOTIFY_REQ = "urlNotify";

        /// <summary>
        /// Kassenzeichen (number of payment). Only for payment with public account - Optional.<br/>
        /// User-defined number for charging the amount that is required to pay the fee.
        /// </summary>
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        /// <summary>
        /// Transaction ID assigned by the payment platform
        /// </summary>
        protected const string REFERENCE_RES = "reference";

        /// <summary>
        /// Backlink URL from PelroFen platform
        /// </summary>
        protected const string REDIRECT_RES = "redirect";

        protected string giropayMerchantId;
        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string shoppingCartType;
        protected string shippingAddresseFirstName;
        protected string shippingAddresseLastName;
        protected string shippingCompany;
        protected string shippingAdditionalAddressInformation;
        protected string shippingStreet;
        protected string shippingStreetNumber;
        protected string shippingZipCode;
        protected string shippingCity;
        protected string shippingCountry;
        protected string shippingEmail;
        protected string merchantOrderReferenceNumber;
        protected ShoppingCartItem[] cart;
        protected string deliveryType;
        protected string urlRedirect;
        protected string urlNotify;
        protected string kassenzeichen;

        /// <summary>
        /// merchantTxId, currency, purpose, urlRedirect and urlNotify must not be null. amount is
        /// an int in minor units, so 1250 means 12.50 EUR. It is neither checked for sign nor for
        /// zero.
        /// </summary>
        public GiropayTransactionRequest(Project project, string giropayMerchantId, string merchantTxId, int amount, string currency, string purpose, string shoppingCartType, string shippingAddresseFirstName, string shippingAddresseLastName, string shippingCompany, string shippingAdditionalAddressInformation, string shippingStreet, string shippingStreetNumber, string shippingZipCode, string shippingCity, string shippingCountry, string shippingEmail, string merchantOrderReferenceNumber, ShoppingCartItem[] cart, string deliveryType, string urlRedirect, string urlNotify, string kassenzeichen)
            : base(project)
        {
            // giropayMerchantId may be null and is then left out, which leaves the platform to
            // find it from the credentials.
            this.giropayMerchantId = giropayMerchantId;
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
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropayTransactionUrl();
        }

        /// <summary>
        /// amount is sent with int.ToString(), which uses the current culture. The cart is sent as
        /// one parameter holding a JSON array string.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            if (giropayMerchantId != null)
            {
                parameters.Add(new RequestEntry { Key = GIROPAY_MERCHANT_ID_REQ, Value = giropayMerchantId });
            }
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            if (shoppingCartType != null)
            {
                parameters.Add(new RequestEntry { Key = SHOPPING_CART_TYPE_REQ, Value = shoppingCartType });
            }
            if (shippingAddresseFirstName != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPING_ADDRESSE_FIRST_NAME_REQ, Value = shippingAddresseFirstName });
            }
            if (shippingAddresseLastName != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPING_ADDRESSE_LAST_NAME_REQ, Value = shippingAddresseLastName });
            }
            if (shippingCompany != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPING_COMPANY_REQ, Value = shippingCompany });
            }
            if (shippingAdditionalAddressInformation != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ, Value = shippingAdditionalAddressInformation });
            }
            if (shippingStreet != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPING_STREET_REQ, Value = shippingStreet });
            }
            if (shippingStreetNumber != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPING_STREET_NUMBER_REQ, Value = shippingStreetNumber });
            }
            if (shippingZipCode != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPING_ZIP_CODE_REQ, Value = shippingZipCode });
            }
            if (shippingCity != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPING_CITY_REQ, Value = shippingCity });
            }
            if (shippingCountry != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPING_COUNTRY_REQ, Value = shippingCountry });
            }
            if (shippingEmail != null)
            {
                parameters.Add(new RequestEntry { Key = SHIPPING_EMAIL_REQ, Value = shippingEmail });
            }
            if (merchantOrderReferenceNumber != null)
            {
                parameters.Add(new RequestEntry { Key = MERCHANT_ORDER_REFERENCE_NUMBER_REQ, Value = merchantOrderReferenceNumber });
            }
            // A null or empty cart sends no "cart" key at all, rather than an empty array.
            if (cart != null && cart.Length > 0)
            {
                Newtonsoft.Json.Linq.JArray cartArr = new Newtonsoft.Json.Linq.JArray();
                for (int i = 0; i < cart.Length; i++)
                {
                    // A null element in the array fails here, when parameters are built, not in
                    // the constructor.
                    ShoppingCartItem shoppingCart = cart[i];
                    Newtonsoft.Json.Linq.JObject cartObj = new Newtonsoft.Json.Linq.JObject();
                    // name is always added, even when null, while ean and grossAmount are left out
                    // when null.
                    cartObj.Add("name", shoppingCart.Name);
                    string ean = shoppingCart.Ean;
                    if (ean != null)
                    {
                        cartObj.Add("ean", ean);
                    }
                    // quantity is always written as a JSON number. Two items of 125 cents each
                    // give {"quantity": 2, "grossAmount": 250}.
                    cartObj.Add("quantity", new Newtonsoft.Json.Linq.JValue(shoppingCart.Quantity));
                    int? grossAmount = shoppingCart.GrossAmount;
                    if (grossAmount != null)
                    {
                        // The value is widened to long before it goes into the JValue, and the
                        // number written is the same.
                        cartObj.Add("grossAmount", new Newtonsoft.Json.Linq.JValue((long)grossAmount.Value));
                    }
                    cartArr.Add(cartObj);
                }
                parameters.Add(new RequestEntry { Key = CART_REQ, Value = cartArr.ToString() });
            }
            if (deliveryType != null)
            {
                parameters.Add(new RequestEntry { Key = DELIVERY_TYPE_REQ, Value = deliveryType });
            }
            // Both URLs come after the optional fields, while kassenzeichen is added last and only
            // when it is set.
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /// <summary>
        /// Returns the platform reference and the redirect link for the payer. Any parse failure is
        /// wrapped in a PelroFenException.
        /// </summary>
        public Response.GiropayTransactionResponse execute()
        {
            Newtonsoft.Json.Linq.JObject jsonResponse = executeRequest();

            string reference = null;
            string redirect = null;
            try
            {
                reference = JsonTools.getString(jsonResponse, REFERENCE_RES);
                redirect = JsonTools.getString(jsonResponse, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new Response.GiropayTransactionResponse(reference, redirect);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GiropayTransaction");
            return sb.ToString();
        }
    }
}
