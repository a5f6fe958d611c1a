/*
 * Builds and sends a payment page request, then turns the JSON reply into a PaymentPageResponse.
 * The constructor checks three required strings and stores every argument in a protected field.
 * The two overrides give the inherited request code its endpoint, which comes from the project's
 * merchant, and its list of key/value entries, which is built from those fields. execute calls the
 * inherited executeRequest and copies the reference, url and qrcode strings out of the returned
 * JObject. Optional values that are null are left out of the request entirely rather than sent
 * empty.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Every field is set once in the constructor, and no member shown here changes a field
    /// afterwards. A subclass can still reach the fields because they are protected.
    /// </summary>
    public class PaymentPageRequest : PelroFenRequest
    {
        /// <summary>
        /// These strings become the parameter keys in addParameters exactly as written, with
        /// camelCase and all-lowercase forms mixed. Changing a value here changes the key that goes
        /// out on the wire.
        /// </summary>
        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String DESCRIPTION_REQ = "description";
        protected const String PAGE_TYPE_REQ = "pagetype";
        protected const String EXPIRY_DATE_REQ = "expirydate";
        protected const String SINGLE_REQ = "single";
        protected const String TIMEOUT_REQ = "timeout";
        protected const String TX_TYPE_REQ = "type";
        protected const String LOCALE_REQ = "locale";
        protected const String PAYMETHODS_REQ = "paymethods";
        protected const String PAY_PROJECTS_REQ = "payprojects";
        protected const String ORGANIZATION_REQ = "organization";
        protected const String FREE_AMOUNT_REQ = "freeamount";
        protected const String FIXED_VALUES_REQ = "fixedvalues";
        protected const String MIN_AMOUNT_REQ = "minamount";
        protected const String MAX_AMOUNT_REQ = "maxamount";
        protected const String ORDER_ID_REQ = "orderid";
        protected const String PROJECT_LIST_REQ = "projectlist";
        protected const String PKN_REQ = "pkn";
        protected const String TEST_REQ = "test";
        protected const String CERT_DATA_REQ = "certdata";
        protected const String OTHER_PAYMENTS_REQ = "otherpayments";
        protected const String PAYDIREKT_SHOPPING_CART_TYPE_REQ = "paydirektShoppingCartType";
        protected const String PAYDIREKT_SHIPPING_FIRST_NAME_REQ = "paydirektShippingFirstName";
        protected const String PAYDIREKT_SHIPPING_LAST_NAME_REQ = "paydirektShippingLastName";
        protected const String PAYDIREKT_SHIPPING_COMPANY_REQ = "paydirektShippingCompany";
        protected const String PAYDIREKT_SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ = "paydirektShippingAdditionalAddressInformation";
        protected const String PAYDIREKT_SHIPPING_STREET_REQ = "paydirektShippingStreet";
        protected const String PAYDIREKT_SHIPPING_STREET_NUMBER_REQ = "paydirektShippingStreetNumber";
        protected const String PAYDIREKT_SHIPPING_ZIP_CODE_REQ = "paydirektShippingZipCode";
        protected const String PAYDIREKT_SHIPPING_CITY_REQ = "paydirektShippingCity";
        protected const String PAYDIREKT_SHIPPING_COUNTRY_REQ = "paydirektShippingCountry";
        protected const String PAYDIREKT_SHIPPING_EMAIL_REQ = "paydirektShippingEmail";
        protected const String PAYDIREKT_MERCHANT_RECONCILIATION_REFERENC_NUMBER_REQ = "paydirektMerchantReconciliationReferenceNumber";
        protected const String PAYDIREKT_CART_REQ = "paydirektCart";
        protected const String PAYDIREKT_DELIVERY_TYPE_REQ = "paydirektDeliveryType";
        protected const String SUCCESS_URL_REQ = "successUrl";
        protected const String BACK_URL_REQ = "backUrl";
        protected const String FAIL_URL_REQ = "failUrl";
        protected const String NOTIFY_URL_REQ = "notifyUrl";
        protected const String TDS2_ADDRESS_REQ = "tds2Address";
        protected const String TDS2_POSTCODE_REQ = "tds2Postcode";
        protected const String TDS2_CITY_REQ = "tds2City";
        protected const String TDS2_COUNTRY_REQ = "tds2Country";
        protected const String TDS2_OPTIONAL_REQ = "tds2Optional";
        protected const String MANDATE_REFERENCE_REQ = "mandateReference";
        protected const String MANDATE_SIGNED_ON_REQ = "mandateSignedOn";
        protected const String MANDATE_RECEIVER_NAME_REQ = "mandateReceiverName";
        protected const String MANDATE_SEQUENCE_REQ = "mandateSequence";
        protected const String INFORMATION_TEXT_REQ = "informationText";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";
        protected const String QRCODE_RETURN_REQ = "qrcodeReturn";

        /// <summary>
        /// After construction merchantTxId, currency and purpose are never null, because the
        /// constructor throws first. addParameters relies on this and adds them without a check.
        /// </summary>
        protected String merchantTxId;
        /// <summary>
        /// Not nullable, so amount is always sent. Zero and negative values get no range check and
        /// are sent as they are.
        /// </summary>
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String description;
        /// <summary>
        /// For this and every other Int32? field, null means the key is left out, and any value,
        /// including 0, is sent as its decimal text.
        /// </summary>
        protected Int32? pagetype;
        protected String expirydate;
        protected Int32? single;
        protected Int32? timeout;
        protected String txType;
        protected String locale;
        protected String paymethods;
        protected String payprojects;
        protected String organization;
        protected Int32? freeamount;
        protected String fixedvalues;
        protected Int32? minamount;
        protected Int32? maxamount;
        protected String orderid;
        protected String projectlist;
        protected String pkn;
        /// <summary>
        /// A plain int like amount, so it is always sent. A caller that passes 0 still sends "0".
        /// </summary>
        protected int test;
        protected Int32? certdata;
        protected String otherpayments;
        protected String paydirektShoppingCartType;
        protected String paydirektShippingFirstName;
        protected String paydirektShippingLastName;
        protected String paydirektShippingCompany;
        protected String paydirektShippingAdditionalAddressInformation;
        protected String paydirektShippingStreet;
        protected String paydirektShippingStreetNumber;
        protected String paydirektShippingZipCode;
        protected String paydirektShippingCity;
        protected String paydirektShippingCountry;
        protected String paydirektShippingEmail;
        protected String paydirektMerchantReconciliationReferenceNumber;
        /// <summary>
        /// The constructor stores the caller's array reference, not a copy. Any change to the array
        /// or its items before addParameters runs will show up in the cart that is sent.
        /// </summary>
        protected ShoppingCartItem[] paydirektCart;
        protected String paydirektDeliveryType;
        protected String successUrl;
        protected String backUrl;
        protected String failUrl;
        protected String notifyUrl;
        protected String tds2Address;
        protected String tds2Postcode;
        protected String tds2City;
        protected String tds2Country;
        protected String tds2Optional;
        protected String mandateReference;
        protected String mandateSignedOn;
        protected String mandateReceiverName;
        protected Int32? mandateSequence;
        protected String informationText;
        protected String kassenzeichen;
        protected Int32? qrcodeReturn;

        /// <summary>
        /// base(project) runs before any of the checks below. Only merchantTxId, currency and
        /// purpose are checked, and only for null, so an empty string passes. Every other argument
        /// is stored unchanged, nulls included.
        /// </summary>
        public PaymentPageRequest(
                Project project,
                String merchantTxId,
                int amount,
                String currency,
                String purpose,
                String description,
                Int32? pagetype,
                String expirydate,
                Int32? single,
                Int32? timeout,
                String txType,
                String locale,
                String paymethods,
                String payprojects,
                String organization,
                Int32? freeamount,
                String fixedvalues,
                Int32? minamount,
                Int32? maxamount,
                String orderid,
                String projectlist,
                String pkn,
                int test,
                Int32? certdata,
                String otherpayments,
                String paydirektShoppingCartType,
                String paydirektShippingFirstName,
                String paydirektShippingLastName,
                String paydirektShippingCompany,
                String paydirektShippingAdditionalAddressInformation,
                String paydirektShippingStreet,
                String paydirektShippingStreetNumber,
                String paydirektShippingZipCode,
                String paydirektShippingCity,
                String paydirektShippingCountry,
                String paydirektShippingEmail,
                String paydirektMerchantReconciliationReferenceNumber,
                ShoppingCartItem[] paydirektCart,
                String paydirektDeliveryType,
                String successUrl,
                String backUrl,
                String failUrl,
                String notifyUrl,
                String tds2Address,
                String tds2Postcode,
                String tds2City,
                String tds2Country,
                String tds2Optional,
                String mandateReference,
                String mandateSignedOn,
                String mandateReceiverName,
                Int32? mandateSequence,
                String informationText,
                String kassenzeichen,
                Int32? qrcodeReturn
        ) : base(project)
        {
            // The checks run in argument order, so when several required values are null, the
            // message names the first one, merchantTxId. These are plain System.Exception
            // instances, not PelroFenException, so a handler that catches only PelroFenException
            // will not see them.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            // There is no check on amount, because an int cannot be null and no range is enforced.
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
            // From here on nothing is validated. A null stored in an optional field is what later
            // tells addParameters to skip that key.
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
        }

        /// <summary>
        /// The endpoint is looked up on each call through project, merchant and URL provider, so it
        /// follows whatever provider the merchant returns at that moment.
        /// </summary>
        protected override String getRequestUrl()
        {
            return getProject().getMerchant()
                    .getPelroFenUrlProvider()
                    .getPaymentPageUrl();
        }

        /// <summary>
        /// Entries are appended in a fixed order: the four required ones first, then the optional
        /// ones, with test always present among them. Each optional value is skipped when null. An
        /// empty string is not null, so it is sent as a key with an empty value.
        /// </summary>
        protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry()
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            });
            // The int is written as its decimal text. For example, amount 1999 becomes the value
            // "1999".
            parameters.Add(new RequestEntry()
            {
                Key = AMOUNT_REQ,
                Value = amount.ToString()
            });
            parameters.Add(new RequestEntry()
            {
                Key = CURRENCY_REQ,
                Value = currency
            });
            parameters.Add(new RequestEntry()
            {
                Key = PURPOSE_REQ,
                Value = purpose
            });
            // This null test is the pattern for every optional string below. null removes the key,
            // while "" still sends it.
            if (description != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = DESCRIPTION_REQ,
                    Value = description
                });
            }
            // The nullable is unwrapped with .Value only after the null test, so the conversion
            // cannot throw. For example, pagetype 2 is sent as "2".
            if (pagetype != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAGE_TYPE_REQ,
                    Value = pagetype.Value.ToString()
                });
            }
            if (expirydate != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = EXPIRY_DATE_REQ,
                    Value = expirydate
                });
            }
            if (single != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = SINGLE_REQ,
                    Value = single.Value.ToString()
                });
            }
            if (timeout != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = TIMEOUT_REQ,
                    Value = timeout.Value.ToString()
                });
            }
            if (txType != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = TX_TYPE_REQ,
                    Value = txType
                });
            }
            if (locale != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = LOCALE_REQ,
                    Value = locale
                });
            }
            if (paymethods != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYMETHODS_REQ,
                    Value = paymethods
                });
            }
            if (payprojects != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAY_PROJECTS_REQ,
                    Value = payprojects
                });
            }
            if (organization != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = ORGANIZATION_REQ,
                    Value = organization
                });
            }
            if (freeamount != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = FREE_AMOUNT_REQ,
                    Value = freeamount.Value.ToString()
                });
            }
            if (fixedvalues != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = FIXED_VALUES_REQ,
                    Value = fixedvalues
                });
            }
            if (minamount != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = MIN_AMOUNT_REQ,
                    Value = minamount.Value.ToString()
                });
            }
            if (maxamount != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = MAX_AMOUNT_REQ,
                    Value = maxamount.Value.ToString()
                });
            }
            if (orderid != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = ORDER_ID_REQ,
                    Value = orderid
                });
            }
            if (projectlist != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PROJECT_LIST_REQ,
                    Value = projectlist
                });
            }
            if (pkn != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PKN_REQ,
                    Value = pkn
                });
            }
            // test is added without a condition, unlike the nullable fields around it, so "0" is
            // sent when the caller passes 0.
            parameters.Add(new RequestEntry()
            {
                Key = TEST_REQ,
                Value = test.ToString()
            });
            if (certdata != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = CERT_DATA_REQ,
                    Value = certdata.Value.ToString()
                });
            }
            if (otherpayments != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = OTHER_PAYMENTS_REQ,
                    Value = otherpayments
                });
            }
            if (paydirektShoppingCartType != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHOPPING_CART_TYPE_REQ,
                    Value = paydirektShoppingCartType
                });
            }
            if (paydirektShippingFirstName != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHIPPING_FIRST_NAME_REQ,
                    Value = paydirektShippingFirstName
                });
            }
            if (paydirektShippingLastName != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHIPPING_LAST_NAME_REQ,
                    Value = paydirektShippingLastName
                });
            }
            if (paydirektShippingCompany != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHIPPING_COMPANY_REQ,
                    Value = paydirektShippingCompany
                });
            }
            if (paydirektShippingAdditionalAddressInformation != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ,
                    Value = paydirektShippingAdditionalAddressInformation
                });
            }
            if (paydirektShippingStreet != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHIPPING_STREET_REQ,
                    Value = paydirektShippingStreet
                });
            }
            if (paydirektShippingStreetNumber != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHIPPING_STREET_NUMBER_REQ,
                    Value = paydirektShippingStreetNumber
                });
            }
            if (paydirektShippingZipCode != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHIPPING_ZIP_CODE_REQ,
                    Value = paydirektShippingZipCode
                });
            }
            if (paydirektShippingCity != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHIPPING_CITY_REQ,
                    Value = paydirektShippingCity
                });
            }
            if (paydirektShippingCountry != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHIPPING_COUNTRY_REQ,
                    Value = paydirektShippingCountry
                });
            }
            if (paydirektShippingEmail != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_SHIPPING_EMAIL_REQ,
                    Value = paydirektShippingEmail
                });
            }
            if (paydirektMerchantReconciliationReferenceNumber != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_MERCHANT_RECONCILIATION_REFERENC_NUMBER_REQ,
                    Value = paydirektMerchantReconciliationReferenceNumber
                });
            }
            // A null array and a zero-length array are treated the same way, and in both cases the
            // paydirektCart key is not sent at all.
            if (paydirektCart != null && paydirektCart.Length != 0)
            {
                // Each item becomes one JSON object, in array order, inside a single JSON array
                // that is sent as one string value.
                JArray ja = new JArray();
                foreach (ShoppingCartItem item in paydirektCart)
                {
                    JObject jo = new JObject();
                    // name is added for every item with no null test, unlike ean and grossAmount.
                    jo.Add("name", item.Name);
                    // ean appears only when it is non-null, so objects in the same array can have
                    // different sets of properties.
                    if (item.Ean != null)
                    {
                        jo.Add("ean", item.Ean);
                    }
                    // quantity is added for every item.
                    jo.Add("quantity", new JValue(item.Quantity));
                    // grossAmount is nullable and is written only when it has a value. For
                    // example, an item with Name "Book", Quantity 2, no Ean and GrossAmount 1500
                    // becomes {"name":"Book","quantity":2,"grossAmount":1500}.
                    if (item.GrossAmount != null)
                    {
                        jo.Add("grossAmount", new JValue(item.GrossAmount.Value));
                    }
                    ja.Add(jo);
                }
                // JArray.ToString() without arguments produces indented, multi-line JSON, and that
                // text is what the paydirektCart entry carries.
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_CART_REQ,
                    Value = ja.ToString()
                });
            }
            if (paydirektDeliveryType != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = PAYDIREKT_DELIVERY_TYPE_REQ,
                    Value = paydirektDeliveryType
                });
            }
            if (successUrl != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = SUCCESS_URL_REQ,
                    Value = successUrl
                });
            }
            if (backUrl != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = BACK_URL_REQ,
                    Value = backUrl
                });
            }
            if (failUrl != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = FAIL_URL_REQ,
                    Value = failUrl
                });
            }
            if (notifyUrl != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = NOTIFY_URL_REQ,
                    Value = notifyUrl
                });
            }
            if (tds2Address != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = TDS2_ADDRESS_REQ,
                    Value = tds2Address
                });
            }
            if (tds2Postcode != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = TDS2_POSTCODE_REQ,
                    Value = tds2Postcode
                });
            }
            if (tds2City != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = TDS2_CITY_REQ,
                    Value = tds2City
                });
            }
            if (tds2Country != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = TDS2_COUNTRY_REQ,
                    Value = tds2Country
                });
            }
            if (tds2Optional != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = TDS2_OPTIONAL_REQ,
                    Value = tds2Optional
                });
            }
            if (mandateReference != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = MANDATE_REFERENCE_REQ,
                    Value = mandateReference
                });
            }
            if (mandateSignedOn != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = MANDATE_SIGNED_ON_REQ,
                    Value = mandateSignedOn
                });
            }
            if (mandateReceiverName != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = MANDATE_RECEIVER_NAME_REQ,
                    Value = mandateReceiverName
                });
            }
            if (mandateSequence != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = MANDATE_SEQUENCE_REQ,
                    Value = mandateSequence.Value.ToString()
                });
            }
            if (informationText != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = INFORMATION_TEXT_REQ,
                    Value = informationText
                });
            }
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = KASSENZEICHEN_REQ,
                    Value = kassenzeichen
                });
            }
            // qrcodeReturn is the last entry appended. A new optional entry placed after it keeps
            // the existing order of the other keys unchanged.
            if (qrcodeReturn != null)
            {
                parameters.Add(new RequestEntry()
                {
                    Key = QRCODE_RETURN_REQ,
                    Value = qrcodeReturn.Value.ToString()
                });
            }
        }

        /// <summary>
        /// These are the names of the properties read from the JSON reply in execute.
        /// </summary>
        protected const String REFERENCE_RES = "reference";
        protected const String URL_RES = "url";
        protected const String QRCODE_RES = "qrcode";

        /**
         * Executes this request and calls the backend PelroFen Web Service
         * 
         */
        public PaymentPageResponse execute()
        {
            // executeRequest is outside the try block below. Anything it throws reaches the caller
            // directly and is not wrapped as "Error parsing HTTP response".
            JObject jObject = executeRequest();
            /*
             * reference
             */
            String reference = null;
            /*
             * url
             */
            String url = null;
            /*
             * qrcode
             */
            String qrcode = null;
            // Any exception raised while reading the three fields is rethrown as
            // PelroFenException with the original as its inner exception. No partly filled
            // response is returned.
            try
            {
                /*
                 * reference [REQUIRED]
                 */
                reference = PelroFenRequest.JsonTools
                        .getString(jObject, REFERENCE_RES);
                /*
                 * url [REQUIRED]
                 */
                url = PelroFenRequest.JsonTools
                        .getString(jObject, URL_RES);
                /*
                 * qrcode [REQUIRED]
                 */
                qrcode = PelroFenRequest.JsonTools
                        .getString(jObject, QRCODE_RES);
            }
            catch (Exception ex)
            {
                throw new PelroFenException("Error parsing HTTP response", ex);
            }
            // The response is built only after all three reads succeed, and it receives whatever
            // strings getString returned.
            return new PaymentPageResponse(reference, url, qrcode);
        }
        
        /// <summary>
        /// Only the fixed label "PaymentPage" is returned, with no field values, so printing the
        /// request shows none of its parameters.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PaymentPage");
            return sb.ToString();
        }
    }
}
