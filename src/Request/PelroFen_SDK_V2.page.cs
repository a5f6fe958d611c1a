/*
 * Builds the request that opens a hosted payment page. The constructor rejects a null
 * merchantTxId, currency or purpose and stores every argument in a protected field. addParameters
 * turns the fields into ordered key/value entries, and getRequestUrl picks the endpoint from the
 * project's merchant. execute calls the inherited executeRequest and reads the reference, url and
 * qrcode values from the JSON reply into a PaymentPageResponse. The fields are set only in the
 * constructor and only read afterwards, so one instance always yields the same parameter list, and
 * optional values left null are absent from the request rather than sent empty.
 */
using Newtonsoft.Json.Linq;
using System; 
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Null is the only "not set" marker this class uses, which is why the optional numeric
    /// settings are int? rather than int.
    /// </summary>
    public class PaymentPageRequest : PelroFenRequest
    {
        /// <summary>
        /// Constants ending in _REQ hold the parameter keys exactly as they are sent, so editing a
        /// string changes the wire name. They are protected, so subclasses share them.
        /// </summary>
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";

        protected const string DESCRIPTION_REQ = "description";
        protected const string PAGE_TYPE_REQ = "pagetype";

        protected const string EXPIRY_DATE_REQ = "expirydate";

        protected const string SINGLE_REQ = "single";

        protected const string TIMEOUT_REQ = "timeout";

        protected const string TX_TYPE_REQ = "type";

        protected const string LOCALE_REQ = "locale";

        protected const string PAYMETHODS_REQ = "paymethods";

        protected const string PAY_PROJECTS_REQ = "payprojects";

        protected const string ORGANIZATION_REQ = "organization";

        protected const string FREE_AMOUNT_REQ = "freeamount";

        protected const string FIXED_VALUES_REQ = "fixedvalues";

        protected const string MIN_AMOUNT_REQ = "minamount";

        protected const string MAX_AMOUNT_REQ = "maxamount";

        protected const string ORDER_ID_REQ = "orderid";

        protected const string PROJECT_LIST_REQ = "projectlist";

        protected const string PKN_REQ = "pkn";

        protected const string TEST_REQ = "test";

        protected const string CERT_DATA_REQ = "certdata";

        protected const string OTHER_PAYMENTS_REQ = "otherpayments";

        protected const string PAYDIREKT_SHOPPING_CART_TYPE_REQ = "paydirektShoppingCartType";

        protected const string PAYDIREKT_SHIPPING_FIRST_NAME_REQ = "paydirektShippingFirstName";

        protected const string PAYDIREKT_SHIPPING_LAST_NAME_REQ = "paydirektShippingLastName";

        protected const string PAYDIREKT_SHIPPING_COMPANY_REQ = "paydirektShippingCompany";

        protected const string PAYDIREKT_SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ = "paydirektShippingAdditionalAddressInformation";

        protected const string PAYDIREKT_SHIPPING_STREET_REQ = "paydirektShippingStreet";

        protected const string PAYDIREKT_SHIPPING_STREET_NUMBER_REQ = "paydirektShippingStreetNumber";

        protected const string PAYDIREKT_SHIPPING_ZIP_CODE_REQ = "paydirektShippingZipCode";

        protected const string PAYDIREKT_SHIPPING_CITY_REQ = "paydirektShippingCity";

        protected const string PAYDIREKT_SHIPPING_COUNTRY_REQ = "paydirektShippingCountry";

        protected const string PAYDIREKT_SHIPPING_EMAIL_REQ = "paydirektShippingEmail";

        protected const string PAYDIREKT_MERCHANT_RECONCILIATION_REFERENC_NUMBER_REQ = "paydirektMerchantReconciliationReferenceNumber";

        protected const string PAYDIREKT_CART_REQ = "paydirektCart";

        protected const string PAYDIREKT_DELIVERY_TYPE_REQ = "paydirektDeliveryType";

        protected const string SUCCESS_URL_REQ = "successUrl";

        protected const string BACK_URL_REQ = "backUrl";

        protected const string FAIL_URL_REQ = "failUrl";

        protected const string NOTIFY_URL_REQ = "notifyUrl";

        protected const string TDS2_ADDRESS_REQ = "tds2Address";

        protected const string TDS2_POSTCODE_REQ = "tds2Postcode";

        protected const string TDS2_CITY_REQ = "tds2City";

        protected const string TDS2_COUNTRY_REQ = "tds2Country";

        protected const string TDS2_OPTIONAL_REQ = "tds2Optional";

        protected const string MANDATE_REFERENCE_REQ = "mandateReference";

        protected const string MANDATE_SIGNED_ON_REQ = "mandateSignedOn";

        protected const string MANDATE_RECEIVER_NAME_REQ = "mandateReceiverName";

        protected const string MANDATE_SEQUENCE_REQ = "mandateSequence";

        protected const string INFORMATION_TEXT_REQ = "informationText";

        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        protected const string QRCODE_RETURN_REQ = "qrcodeReturn";

        protected const string BILLING_ADDRESS_REQ = "billingAddress";
        
        protected const string SHIPPING_ADDRESS_REQ = "shippingAddress";

        protected const string CUSTOMER_INFO_REQ = "customerInfo";

        protected const string BASKET_REQ = "basket";

        /// <summary>
        /// Constants ending in _RES are keys read from the JSON reply in execute, not sent.
        /// </summary>
        protected const string REFERENCE_RES = "reference";
        protected const string URL_RES = "url";
        protected const string QRCODE_RES = "qrcode";

        protected string merchantTxId;
        /// <summary>
        /// Nullable so that the amount can be left out entirely. When set it is sent as plain
        /// integer text, e.g. 1999 becomes "1999".
        /// </summary>
        protected int? amount;
        protected string currency;
        protected string purpose;
        protected string description;
        protected int? pagetype;
        protected string expirydate;
        protected int? single; 
        protected int? timeout;
        protected string txType;
        protected string locale;
        protected string paymethods;
        protected string payprojects;
        protected string organization;
        protected int? freeamount;
        protected string fixedvalues;
        protected int? minamount;
        protected int? maxamount;
        protected string orderid;
        protected string projectlist;
        protected string pkn;
        /// <summary>
        /// Unlike the other numeric settings this is a plain int, so it always has a value and is
        /// always sent; left at 0 it goes out as "0".
        /// </summary>
        protected int test;
        protected int? certdata;
        protected string otherpayments;
        protected string paydirektShoppingCartType;
        protected string paydirektShippingFirstName;
        protected string paydirektShippingLastName;
        protected string paydirektShippingCompany;
        protected string paydirektShippingAdditionalAddressInformation;
        protected string paydirektShippingStreet;
        protected string paydirektShippingStreetNumber;
        protected string paydirektShippingZipCode;
        protected string paydirektShippingCity;
        protected string paydirektShippingCountry;
        protected string paydirektShippingEmail;
        protected string paydirektMerchantReconciliationReferenceNumber;
        /// <summary>
        /// Serialised to one JSON array in addParameters. A null or empty array sends no cart key
        /// at all.
        /// </summary>
        protected ShoppingCartItem[] paydirektCart;
        protected string paydirektDeliveryType;
        protected string successUrl;
        protected string backUrl;
        protected string failUrl;
        protected string notifyUrl;
        protected string tds2Address;
        protected string tds2Postcode;
        protected string tds2City;
        protected string tds2Country;
        protected string tds2Optional;
        protected string mandateReference;
        protected string mandateSignedOn;
        protected string mandateReceiverName;
        protected int? mandateSequence;
        protected string informationText;
        protected string kassenzeichen;
        protected int? qrcodeReturn;
        protected string billingAddress;
        protected string shippingAddress;
        protected string customerInfo;
        protected string basket;

        /// <summary>
        /// Arguments are positional and many neighbours share a type, so two swapped strings or
        /// ints compile without complaint and go out under each other's keys. The base constructor
        /// runs with project before any check below.
        /// </summary>
        public PaymentPageRequest(Project project, string merchantTxId, int? amount, string currency, 
            string purpose, string description, int? pagetype, string expirydate, int? single,
            int? timeout, string txType, string locale, string paymethods, string payprojects, 
            string organization, int? freeamount, string fixedvalues, int? minamount, int? maxamount,
            string orderid, string projectlist, string pkn, int test, int? certdata, string otherpayments, 
            string paydirektShoppingCartType, string paydirektShippingFirstName, string paydirektShippingLastName, string paydirektShippingCompany,
            string paydirektShippingAdditionalAddressInformation, string paydirektShippingStreet, string paydirektShippingStreetNumber,
            string paydirektShippingZipCode, string paydirektShippingCity, string paydirektShippingCountry, string paydirektShippingEmail,
            string paydirektMerchantReconciliationReferenceNumber, ShoppingCartItem[] paydirektCart,
            string paydirektDeliveryType, string successUrl, string backUrl, string failUrl, string notifyUrl, string tds2Address, string tds2Postcode,
            string tds2City, string tds2Country, string tds2Optional, string mandateReference, string mandateSignedOn, string mandateReceiverName,
            int? mandateSequence, string informationText, string kassenzeichen, int? qrcodeReturn, string billingAddress,
            string shippingAddress, string customerInfo, string basket) : base(project)
        {
            // Only null is rejected, and the checks run in this order, so the first missing one of
            // merchantTxId, currency and purpose is the one reported. An empty string passes and
            // is later sent as an empty value. The type thrown is plain Exception, not
            // PelroFenException.
            if (merchantTxId == null) throw new Exception("'merchantTxId' is a mandatory field");
            this.merchantTxId = merchantTxId;
            // amount is not checked; a null amount is simply left out of the parameters.
            this.amount = amount;
            if (currency == null) throw new Exception("'currency' is a mandatory field");
            this.currency = currency;
            if (purpose == null) throw new Exception("'purpose' is a mandatory field");
            this.purpose = purpose;
            this.description = description;
            this.pagetype = pagetype;
            this.expirydate = expirydate;
            this.single = single;
            this.timeout = timeout;
            this.txType = txType;
            this.locale = locale;
            this.paymethods = paymethods;
            this.payprojects = payprojects;
            this.organization = organization;
            this.freeamount = freeamount;
            this.fixedvalues = fixedvalues;
            this.minamount = minamount;
            this.maxamount = maxamount;
            this.orderid = orderid;
            this.projectlist = projectlist;
            this.pkn = pkn;
            this.test = test;
            this.certdata = certdata;
            this.otherpayments = otherpayments;
            this.paydirektShoppingCartType = paydirektShoppingCartType;
            this.paydirektShippingFirstName = paydirektShippingFirstName;
            this.paydirektShippingLastName = paydirektShippingLastName;
            this.paydirektShippingCompany = paydirektShippingCompany;
            this.paydirektShippingAdditionalAddressInformation = paydirektShippingAdditionalAddressInformation;
            this.paydirektShippingStreet = paydirektShippingStreet;
            this.paydirektShippingStreetNumber = paydirektShippingStreetNumber;
            this.paydirektShippingZipCode = paydirektShippingZipCode;
            this.paydirektShippingCity = paydirektShippingCity;
            this.paydirektShippingCountry = paydirektShippingCountry;
            this.paydirektShippingEmail = paydirektShippingEmail;
            this.paydirektMerchantReconciliationReferenceNumber = paydirektMerchantReconciliationReferenceNumber;
            this.paydirektCart = paydirektCart;
            this.paydirektDeliveryType = paydirektDeliveryType;
            this.successUrl = successUrl;
            this.backUrl = backUrl;
            this.failUrl = failUrl;
            this.notifyUrl = notifyUrl;
            this.tds2Address = tds2Address;
            this.tds2Postcode = tds2Postcode;
            this.tds2City = tds2City;
            this.tds2Country = tds2Country;
            this.tds2Optional = tds2Optional;
            this.mandateReference = mandateReference;
            this.mandateSignedOn = mandateSignedOn;
            this.mandateReceiverName = mandateReceiverName;
            this.mandateSequence = mandateSequence;
            this.informationText = informationText;
            this.kassenzeichen = kassenzeichen;
            this.qrcodeReturn = qrcodeReturn;
            this.billingAddress = billingAddress;
            this.shippingAddress = shippingAddress;
            this.customerInfo = customerInfo;
            this.basket = basket;
        }

        /// <summary>
        /// The endpoint comes from the URL provider reached through project and merchant, so a
        /// change of target address belongs there. Each request class asks the same provider for
        /// its own endpoint.
        /// </summary>
        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getPaymentPageUrl();
        }

        /// <summary>
        /// Mandatory values and test are added unconditionally, the rest only when non-null, and
        /// the order of the Add calls fixes the order of the entries. Strings go in unchanged and
        /// numbers go through ToString, so an empty but non-null string is still added.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            // merchantTxId, currency and purpose need no null test here because the constructor
            // already refused null for them.
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // The guard matters because Nullable<int>.ToString() returns an empty string for null,
            // which would otherwise go out as an empty amount. The same holds for every int? field
            // below.
            if (amount != null) parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            if (description != null) parameters.Add(new RequestEntry { Key = DESCRIPTION_REQ, Value = description });
            if (pagetype != null) parameters.Add(new RequestEntry { Key = PAGE_TYPE_REQ, Value = pagetype.ToString() });
            if (expirydate != null) parameters.Add(new RequestEntry { Key = EXPIRY_DATE_REQ, Value = expirydate });
            if (single != null) parameters.Add(new RequestEntry { Key = SINGLE_REQ, Value = single.ToString() });
            if (timeout != null) parameters.Add(new RequestEntry { Key = TIMEOUT_REQ, Value = timeout.ToString() });
            if (txType != null) parameters.Add(new RequestEntry { Key = TX_TYPE_REQ, Value = txType });
            if (locale != null) parameters.Add(new RequestEntry { Key = LOCALE_REQ, Value = locale });
            if (paymethods != null) parameters.Add(new RequestEntry { Key = PAYMETHODS_REQ, Value = paymethods });
            if (payprojects != null) parameters.Add(new RequestEntry { Key = PAY_PROJECTS_REQ, Value = payprojects });
            if (organization != null) parameters.Add(new RequestEntry { Key = ORGANIZATION_REQ, Value = organization });
            if (freeamount != null) parameters.Add(new RequestEntry { Key = FREE_AMOUNT_REQ, Value = freeamount.ToString() });
            if (fixedvalues != null) parameters.Add(new RequestEntry { Key = FIXED_VALUES_REQ, Value = fixedvalues });
            if (minamount != null) parameters.Add(new RequestEntry { Key = MIN_AMOUNT_REQ, Value = minamount.ToString() });
            if (maxamount != null) parameters.Add(new RequestEntry { Key = MAX_AMOUNT_REQ, Value = maxamount.ToString() });
            if (orderid != null) parameters.Add(new RequestEntry { Key = ORDER_ID_REQ, Value = orderid });
            if (projectlist != null) parameters.Add(new RequestEntry { Key = PROJECT_LIST_REQ, Value = projectlist });
            if (pkn != null) parameters.Add(new RequestEntry { Key = PKN_REQ, Value = pkn });
            // Added even when test is 0, so the request always carries this key.
            parameters.Add(new RequestEntry { Key = TEST_REQ, Value = test.ToString() });
            if (certdata != null) parameters.Add(new RequestEntry { Key = CERT_DATA_REQ, Value = certdata.ToString() });
            if (otherpayments != null) parameters.Add(new RequestEntry { Key = OTHER_PAYMENTS_REQ, Value = otherpayments });
            if (paydirektShoppingCartType != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHOPPING_CART_TYPE_REQ, Value = paydirektShoppingCartType });
            if (paydirektShippingFirstName != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHIPPING_FIRST_NAME_REQ, Value = paydirektShippingFirstName });
            if (paydirektShippingLastName != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHIPPING_LAST_NAME_REQ, Value = paydirektShippingLastName });
            if (paydirektShippingCompany != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHIPPING_COMPANY_REQ, Value = paydirektShippingCompany });
            if (paydirektShippingAdditionalAddressInformation != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ, Value = paydirektShippingAdditionalAddressInformation });
            if (paydirektShippingStreet != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHIPPING_STREET_REQ, Value = paydirektShippingStreet });
            if (paydirektShippingStreetNumber != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHIPPING_STREET_NUMBER_REQ, Value = paydirektShippingStreetNumber });
            if (paydirektShippingZipCode != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHIPPING_ZIP_CODE_REQ, Value = paydirektShippingZipCode });
            if (paydirektShippingCity != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHIPPING_CITY_REQ, Value = paydirektShippingCity });
            if (paydirektShippingCountry != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHIPPING_COUNTRY_REQ, Value = paydirektShippingCountry });
            if (paydirektShippingEmail != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_SHIPPING_EMAIL_REQ, Value = paydirektShippingEmail });
            if (paydirektMerchantReconciliationReferenceNumber != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_MERCHANT_RECONCILIATION_REFERENC_NUMBER_REQ, Value = paydirektMerchantReconciliationReferenceNumber });
            // The Length check makes an empty array behave like null: no key is added, rather than
            // an empty JSON array.
            if (paydirektCart != null && paydirektCart.Length > 0)
            {
                // Each cart item becomes one JSON object in this array. A null element throws a
                // NullReferenceException as soon as its Name is read.
                JArray array = new JArray();
                for (int i = 0; i < paydirektCart.Length; i++)
                {
                    ShoppingCartItem item = paydirektCart[i];
                    JObject jobj = new JObject();
                    // name and quantity are always written; ean and grossAmount only when
                    // non-null. Example: an item with Name "Pen", Quantity 2, no Ean and
                    // GrossAmount 150 becomes {"name":"Pen","quantity":2,"grossAmount":150}.
                    jobj.Add("name", item.Name);
                    if (item.Ean != null) jobj.Add("ean", item.Ean);
                    jobj.Add("quantity", item.Quantity);
                    if (item.GrossAmount != null) jobj.Add("grossAmount", item.GrossAmount);
                    array.Add(jobj);
                }
                // JArray.ToString() produces indented JSON, so the whole cart travels as
                // multi-line text in one entry.
                parameters.Add(new RequestEntry { Key = PAYDIREKT_CART_REQ, Value = array.ToString() });
            }
            if (paydirektDeliveryType != null) parameters.Add(new RequestEntry { Key = PAYDIREKT_DELIVERY_TYPE_REQ, Value = paydirektDeliveryType });
            if (successUrl != null) parameters.Add(new RequestEntry { Key = SUCCESS_URL_REQ, Value = successUrl });
            if (backUrl != null) parameters.Add(new RequestEntry { Key = BACK_URL_REQ, Value = backUrl });
            if (failUrl != null) parameters.Add(new RequestEntry { Key = FAIL_URL_REQ, Value = failUrl });
            if (notifyUrl != null) parameters.Add(new RequestEntry { Key = NOTIFY_URL_REQ, Value = notifyUrl });
            if (tds2Address != null) parameters.Add(new RequestEntry { Key = TDS2_ADDRESS_REQ, Value = tds2Address });
            if (tds2Postcode != null) parameters.Add(new RequestEntry { Key = TDS2_POSTCODE_REQ, Value = tds2Postcode });
            if (tds2City != null) parameters.Add(new RequestEntry { Key = TDS2_CITY_REQ, Value = tds2City });
            if (tds2Country != null) parameters.Add(new RequestEntry { Key = TDS2_COUNTRY_REQ, Value = tds2Country });
            if (tds2Optional != null) parameters.Add(new RequestEntry { Key = TDS2_OPTIONAL_REQ, Value = tds2Optional });
            if (mandateReference != null) parameters.Add(new RequestEntry { Key = MANDATE_REFERENCE_REQ, Value = mandateReference });
            if (mandateSignedOn != null) parameters.Add(new RequestEntry { Key = MANDATE_SIGNED_ON_REQ, Value = mandateSignedOn });
            if (mandateReceiverName != null) parameters.Add(new RequestEntry { Key = MANDATE_RECEIVER_NAME_REQ, Value = mandateReceiverName });
            if (mandateSequence != null) parameters.Add(new RequestEntry { Key = MANDATE_SEQUENCE_REQ, Value = mandateSequence.ToString() });
            if (informationText != null) parameters.Add(new RequestEntry { Key = INFORMATION_TEXT_REQ, Value = informationText });
            if (kassenzeichen != null) parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            if (qrcodeReturn != null) parameters.Add(new RequestEntry { Key = QRCODE_RETURN_REQ, Value = qrcodeReturn.ToString() });
            if (billingAddress != null) parameters.Add(new RequestEntry { Key = BILLING_ADDRESS_REQ, Value = billingAddress });
            if (shippingAddress != null) parameters.Add(new RequestEntry { Key = SHIPPING_ADDRESS_REQ, Value = shippingAddress });
            if (customerInfo != null) parameters.Add(new RequestEntry { Key = CUSTOMER_INFO_REQ, Value = customerInfo });
            if (basket != null) parameters.Add(new RequestEntry { Key = BASKET_REQ, Value = basket });
        } 

         
        /// <summary>
        /// executeRequest is called outside the try, so its own exceptions reach the caller
        /// unchanged. Only failures while reading the three reply fields are wrapped.
        /// </summary>
        public Response.PaymentPageResponse execute()
        {
            JObject jsonObject = executeRequest(); 

            string reference = null;
            string url = null; 
            string qrcode = null;

            try
            {
                // All three reads share one try, so a failure on any of them discards the values
                // already read and no partial response is built. The original exception is kept as
                // the inner exception.
                reference = JsonTools.getString(jsonObject, REFERENCE_RES);
                url = JsonTools.getString(jsonObject, URL_RES);
                qrcode = JsonTools.getString(jsonObject, QRCODE_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            // Reached only after all three reads have succeeded.
            return new Response.PaymentPageResponse(reference, url, qrcode);
        }

        /// <summary>
        /// Returns only the fixed label PaymentPage and none of the field values, so logging a
        /// request shows its kind but not its contents.
        /// </summary>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.Append("PaymentPage"); 
            return b.ToString();
        }

    }
}
