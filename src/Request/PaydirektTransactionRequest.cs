/*
 * Builds, checks and sends a request for a new direct-debit wallet payment, then reads a reference
 * and a redirect address from the reply. The constructor stores each value and throws
 * System.Exception on the first rule it breaks. Which shipping, invoice and mail fields are
 * mandatory depends on the type and shoppingCartType values, so no half-checked request object is
 * ever created. The two overrides give the base class the endpoint from the project's merchant and
 * the list of key–value entries: optional fields are left out when null and the cart is turned
 * into a JSON array. execute sends through the inherited executeRequest and wraps errors met while
 * reading the reply in a PelroFenException.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Creates a new Paydirekt payment
    /// </summary>
    public class PaydirektTransactionRequest : PelroFenRequest
    {

        /// <summary>
        /// Allowed values of type. The constructor compares them with string.Equals, which is
        /// ordinal and case-sensitive, so "sale" is rejected. A null type is accepted and is then
        /// treated like SALE by the invoice, mail and reconciliation rules.
        /// </summary>
        protected const string SALE_TYPE = "SALE";
        protected const string AUTH_TYPE = "AUTH";

        /// <summary>
        /// Allowed values of shoppingCartType. Shipping names are required for PHYSICAL, DIGITAL
        /// and MIXED; zip code, city and country for PHYSICAL and MIXED; email for DIGITAL. The
        /// last two values require none of them. A null cart type is treated as requiring all of
        /// them.
        /// </summary>
        protected const string PHYSICAL_SHOPPING_CART_TYPE = "PHYSICAL";
        protected const string DIGITAL_SHOPPING_CART_TYPE = "DIGITAL";
        protected const string MIXED_SHOPPING_CART_TYPE = "MIXED";
        protected const string ANONYMOUS_DONATION_SHOPPING_CART_TYPE = "ANONYMOUS_DONATION";
        protected const string AUTHORITIES_PAYMENT_SHOPPING_CART_TYPE = "AUTHORITIES_PAYMENT";

        /// <summary>
        /// Keys of the request entries built in addParameters. Each one matches one field below and
        /// one constructor parameter.
        /// </summary>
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

        /// <summary>
        /// Keys looked up in the JSON reply by execute.
        /// </summary>
        protected const string REFERENCE_RES = "reference";
        protected const string REDIRECT_RES = "redirect";

        /// <summary>
        /// Set once by the constructor and read by addParameters. A null string or a null nullable
        /// int marks an optional value that addParameters leaves out of the request.
        /// </summary>
        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        protected string type;
        protected int? securedAuth;
        protected string securedAuthUntil;
        protected string shoppingCartType;
        protected string customerId;
        protected int? shippingAmount;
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
        protected string merchantReconciliationReferenceNumber;
        protected int? orderAmount;
        protected string orderId;
        protected ShoppingCartItem[] cart;
        protected string invoiceId;
        protected string customerMail;
        protected int? minimumAge;
        protected string urlRedirect;
        protected string urlNotify;
        protected string kassenzeichen;

        /// <summary>
        /// Assigns and validates in parameter order, so when several fields are missing the
        /// exception names the first one in that order. The checks test only for null, so an empty
        /// string passes every mandatory check. Example: shoppingCartType "DIGITAL" with type
        /// "AUTH" needs both shipping names and shippingEmail. It does not need zip code, city,
        /// country, invoiceId or customerMail, and it throws if a
        /// merchantReconciliationReferenceNumber is given.
        /// </summary>
        public PaydirektTransactionRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string type, int? securedAuth, string securedAuthUntil, string shoppingCartType, string customerId, int? shippingAmount, string shippingAddresseFirstName, string shippingAddresseLastName, string shippingCompany, string shippingAdditionalAddressInformation, string shippingStreet, string shippingStreetNumber, string shippingZipCode, string shippingCity, string shippingCountry, string shippingEmail, string merchantReconciliationReferenceNumber, int? orderAmount, string orderId, ShoppingCartItem[] cart, string invoiceId, string customerMail, int? minimumAge, string urlRedirect, string urlNotify, string kassenzeichen) : 
            base(project)
        {

            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            // amount is a non-nullable int, so there is no null check; it is stored as given.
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
            // Rejects any type other than null, SALE or AUTH before the value is stored or used by
            // the later rules.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE))
            {
                throw new Exception("'type' is unknown");
            }
            this.type = type;
            this.securedAuth = securedAuth;
            this.securedAuthUntil = securedAuthUntil;
            // Checks the cart type against the five allowed values first, so the shipping rules
            // below only ever see one of those values or null.
            if (shoppingCartType != null && !shoppingCartType.Equals(PHYSICAL_SHOPPING_CART_TYPE) && !shoppingCartType.Equals(DIGITAL_SHOPPING_CART_TYPE) && !shoppingCartType.Equals(MIXED_SHOPPING_CART_TYPE) && !shoppingCartType.Equals(ANONYMOUS_DONATION_SHOPPING_CART_TYPE) && !shoppingCartType.Equals(AUTHORITIES_PAYMENT_SHOPPING_CART_TYPE))
            {
                throw new Exception("'shoppingCartType' is unknown");
            }
            this.shoppingCartType = shoppingCartType;
            this.customerId = customerId;
            this.shippingAmount = shippingAmount;
            // Names are mandatory for PHYSICAL, DIGITAL, MIXED or a null cart type.
            if (shoppingCartType == null || shoppingCartType.Equals(PHYSICAL_SHOPPING_CART_TYPE) || shoppingCartType.Equals(DIGITAL_SHOPPING_CART_TYPE) || shoppingCartType.Equals(MIXED_SHOPPING_CART_TYPE))
            {
                if (shippingAddresseFirstName == null)
                {
                    throw new Exception("'shippingAddresseFirstName' is a mandatory field");
                }
                this.shippingAddresseFirstName = shippingAddresseFirstName;
                if (shippingAddresseLastName == null)
                {
                    throw new Exception("'shippingAddresseLastName' is a mandatory field");
                }
                this.shippingAddresseLastName = shippingAddresseLastName;
            }
            else
            {
                // For ANONYMOUS_DONATION and AUTHORITIES_PAYMENT the names are stored unchecked; a
                // null stays null and addParameters then leaves it out.
                this.shippingAddresseFirstName = shippingAddresseFirstName;
                this.shippingAddresseLastName = shippingAddresseLastName;
            }
            this.shippingCompany = shippingCompany;
            this.shippingAdditionalAddressInformation = shippingAdditionalAddressInformation;
            this.shippingStreet = shippingStreet;
            this.shippingStreetNumber = shippingStreetNumber;
            // Zip code, city and country are mandatory only for PHYSICAL, MIXED or a null cart
            // type. A DIGITAL cart with a null shippingCity therefore passes.
            if (shoppingCartType == null || shoppingCartType.Equals(PHYSICAL_SHOPPING_CART_TYPE) || shoppingCartType.Equals(MIXED_SHOPPING_CART_TYPE))
            {
                if (shippingZipCode == null)
                {
                    throw new Exception("'shippingZipCode' is a mandatory field");
                }
                this.shippingZipCode = shippingZipCode;
                if (shippingCity == null)
                {
                    throw new Exception("'shippingCity' is a mandatory field");
                }
                this.shippingCity = shippingCity;
                if (shippingCountry == null)
                {
                    throw new Exception("'shippingCountry' is a mandatory field");
                }
                this.shippingCountry = shippingCountry;
            }
            else
            {
                // For DIGITAL, ANONYMOUS_DONATION and AUTHORITIES_PAYMENT the three postal fields
                // are kept as given, null included.
                this.shippingZipCode = shippingZipCode;
                this.shippingCity = shippingCity;
                this.shippingCountry = shippingCountry;
            }
            // shippingEmail is mandatory for DIGITAL or a null cart type. With a null cart type,
            // this check and every shipping check above apply together.
            if (shoppingCartType == null || shoppingCartType.Equals(DIGITAL_SHOPPING_CART_TYPE))
            {
                if (shippingEmail == null)
                {
                    throw new Exception("'shippingEmail' is a mandatory field");
                }
                this.shippingEmail = shippingEmail;
            }
            else
            {
                this.shippingEmail = shippingEmail;
            }
            // The reconciliation number is kept only for SALE or a null type. For AUTH, a non-null
            // value throws and a null one leaves the field at its default null, so addParameters
            // never sends it for AUTH.
            if (type == null || type.Equals(SALE_TYPE))
            {
                this.merchantReconciliationReferenceNumber = merchantReconciliationReferenceNumber;
            }
            else if (merchantReconciliationReferenceNumber != null)
            {
                throw new Exception("'merchantReconciliationReferenceNumber' is not allowed by 'AUTH_TYPE'");
            }
            // orderAmount is optional and is not compared with amount.
            this.orderAmount = orderAmount;
            if (orderId == null)
            {
                throw new Exception("'orderId' is a mandatory field");
            }
            this.orderId = orderId;
            // The array reference is stored, not a copy, so later changes the caller makes to the
            // array or its items are seen when addParameters builds the cart entry.
            this.cart = cart;
            // invoiceId and customerMail depend on type: they are mandatory for SALE or a null
            // type and optional for AUTH.
            if (type == null || type.Equals(SALE_TYPE))
            {
                if (invoiceId == null)
                {
                    throw new Exception("'invoiceId' is a mandatory field");
                }
                this.invoiceId = invoiceId;
                if (customerMail == null)
                {
                    throw new Exception("'customerMail' is a mandatory field");
                }
                this.customerMail = customerMail;
            }
            else
            {
                this.invoiceId = invoiceId;
                this.customerMail = customerMail;
            }
            this.minimumAge = minimumAge;
            // Both callback addresses are mandatory for every type and cart type.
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
            // kassenzeichen is optional and is sent only when non-null.
            this.kassenzeichen = kassenzeichen;
        }

        /// <summary>
        /// Returns the corresponding PelroFen URL of the specific implemented Request.
        /// </summary>
        /// <returns>
        /// The corresponding URL
        /// </returns>
        protected override string getRequestUrl()
        {
            // The endpoint is looked up on each call through the project's merchant, so it follows
            // whichever URL provider that merchant holds at that moment.
            return getProject().getMerchant().getPelroFenUrlProvider().getPaydirektTransactionUrl();
        }

        /// <summary>
        /// Adds all specific parameters from the implemented Request to the list of already existing common parameters.
        /// </summary>
        /// <param name="parameters">
        /// List of all previously collected parameters.
        /// </param>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            // The order of the Add calls fixes the order of the entries. merchantTxId, amount,
            // currency, purpose, orderId, urlRedirect and urlNotify are added unconditionally
            // because the constructor already required them. Every other field is added only when
            // it is non-null.
            parameters.Add(new RequestEntry
            {
                Key = MERCHANT_TX_ID_REQ,
                Value = merchantTxId
            });
            // amount goes out as its int string; for example 1050 becomes "1050", with no decimal
            // point added.
            parameters.Add(new RequestEntry
            {
                Key = AMOUNT_REQ,
                Value = amount.ToString()
            });
            parameters.Add(new RequestEntry
            {
                Key = CURRENCY_REQ,
                Value = currency
            });
            parameters.Add(new RequestEntry
            {
                Key = PURPOSE_REQ,
                Value = purpose
            });
            // A null type sends no type entry, even though the constructor treated it like SALE.
            if (type != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = TYPE_REQ,
                    Value = type
                });
            }
            if (securedAuth != null)
            {
                // Nullable ints are written through .Value, so the entry holds just the number;
                // for example securedAuth 1 gives "1".
                parameters.Add(new RequestEntry
                {
                    Key = SECURED_AUTH_REQ,
                    Value = securedAuth.Value.ToString()
                });
            }
            // securedAuthUntil is passed on exactly as the caller gave it; its format is not
            // checked anywhere in this class.
            if (securedAuthUntil != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SECURED_AUTH_UNTIL_REQ,
                    Value = securedAuthUntil
                });
            }
            // A null shoppingCartType sends no entry, even though the constructor applied the
            // strictest shipping checks for it.
            if (shoppingCartType != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHOPPING_CART_TYPE_REQ,
                    Value = shoppingCartType
                });
            }
            if (customerId != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = CUSTOMER_ID_REQ,
                    Value = customerId
                });
            }
            if (shippingAmount != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_AMOUNT_REQ,
                    Value = shippingAmount.Value.ToString()
                });
            }
            // Shipping names are sent whenever they are set, whatever the cart type; for example,
            // names given with ANONYMOUS_DONATION are still sent.
            if (shippingAddresseFirstName != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_ADDRESSE_FIRST_NAME_REQ,
                    Value = shippingAddresseFirstName
                });
            }
            if (shippingAddresseLastName != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_ADDRESSE_LAST_NAME_REQ,
                    Value = shippingAddresseLastName
                });
            }
            if (shippingCompany != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_COMPANY_REQ,
                    Value = shippingCompany
                });
            }
            if (shippingAdditionalAddressInformation != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_ADDITIONAL_ADDRESS_INFORMATION_REQ,
                    Value = shippingAdditionalAddressInformation
                });
            }
            if (shippingStreet != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_STREET_REQ,
                    Value = shippingStreet
                });
            }
            if (shippingStreetNumber != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_STREET_NUMBER_REQ,
                    Value = shippingStreetNumber
                });
            }
            if (shippingZipCode != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_ZIP_CODE_REQ,
                    Value = shippingZipCode
                });
            }
            if (shippingCity != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_CITY_REQ,
                    Value = shippingCity
                });
            }
            if (shippingCountry != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_COUNTRY_REQ,
                    Value = shippingCountry
                });
            }
            if (shippingEmail != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = SHIPPING_EMAIL_REQ,
                    Value = shippingEmail
                });
            }
            // This is always null when type is AUTH, because the constructor accepted only null
            // there.
            if (merchantReconciliationReferenceNumber != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ,
                    Value = merchantReconciliationReferenceNumber
                });
            }
            if (orderAmount != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = ORDER_AMOUNT_REQ,
                    Value = orderAmount.Value.ToString()
                });
            }
            // orderId is sent unconditionally; the constructor already rejected null.
            parameters.Add(new RequestEntry
            {
                Key = ORDER_ID_REQ,
                Value = orderId
            });
            // An empty array is treated like null: no cart entry is sent at all, rather than an
            // empty JSON list.
            if (cart != null && cart.Length > 0)
            {
                JArray jCart = new JArray();
                for (int i = 0; i < cart.Length; i++)
                {
                    ShoppingCartItem shoppingCartItem = cart[i];
                    // Each item becomes one JSON object. name and quantity are always written,
                    // while the ean and grossAmount keys are left out when null. Example: an item
                    // with name "Shirt", quantity 2, no ean and a grossAmount set gives an object
                    // with the keys name, quantity and grossAmount and no ean key.
                    JObject jShoppingCartItem = new JObject();
                    jShoppingCartItem.Add("name", shoppingCartItem.Name);
                    if (shoppingCartItem.Ean != null)
                    {
                        jShoppingCartItem.Add("ean", shoppingCartItem.Ean);
                    }
                    jShoppingCartItem.Add("quantity", shoppingCartItem.Quantity);
                    if (shoppingCartItem.GrossAmount != null)
                    {
                        jShoppingCartItem.Add("grossAmount", shoppingCartItem.GrossAmount);
                    }
                    jCart.Add(jShoppingCartItem);
                }
                // JArray.ToString uses Newtonsoft's default indented formatting, so the value
                // contains line breaks and spaces. The whole array goes out as a single string
                // entry.
                parameters.Add(new RequestEntry
                {
                    Key = CART_REQ,
                    Value = jCart.ToString()
                });
            }
            // For SALE or a null type, invoiceId and customerMail are always present because the
            // constructor required them; for AUTH they appear only if the caller gave them.
            if (invoiceId != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = INVOICE_ID_REQ,
                    Value = invoiceId
                });
            }
            if (customerMail != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = CUSTOMER_MAIL_REQ,
                    Value = customerMail
                });
            }
            if (minimumAge != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = MINIMUM_AGE_REQ,
                    Value = minimumAge.Value.ToString()
                });
            }
            // Both callback addresses are sent unconditionally; the constructor rejected null for
            // each.
            parameters.Add(new RequestEntry
            {
                Key = URL_REDIRECT_REQ,
                Value = urlRedirect
            });
            parameters.Add(new RequestEntry
            {
                Key = URL_NOTIFY_REQ,
                Value = urlNotify
            });
            if (kassenzeichen != null)
            {
                parameters.Add(new RequestEntry
                {
                    Key = KASSENZEICHEN_REQ,
                    Value = kassenzeichen
                });
            }
        }


        /// <summary>
        /// Creates a new Paydirekt payment
        /// </summary>
        /// <remarks>
        /// This method will block until a response is returned by the Transaction System
        /// </remarks>
        /// <example>
        /// <code>
        /// PaydirektTransactionRequest request = new PaydirektTransactionRequest(project,
        ///         merchantTxId,
        ///         amount,
        ///         currency,
        ///         purpose,
        ///         type,
        ///         securedAuth,
        ///         securedAuthUntil,
        ///         shoppingCartType,
        ///         customerId,
        ///         shippingAmount,
        ///         shippingAddresseFirstName,
        ///         shippingAddresseLastName,
        ///         shippingCompany,
        ///         shippingAdditionalAddressInformation,
        ///         shippingStreet,
        ///         shippingStreetNumber,
        ///         shippingZipCode,
        ///         shippingCity,
        ///         shippingCountry,
        ///         shippingEmail,
        ///         merchantReconciliationReferenceNumber,
        ///         orderAmount,
        ///         orderId,
        ///         cart,
        ///         invoiceId,
        ///         customerMail,
        ///         minimumAge,
        ///         urlRedirect,
        ///         urlNotify,
        ///         kassenzeichen);

        /// PaydirektTransactionResponse response = request.execute();
        /// if (response.wasSuccessful()) {
        ///     Console.WriteLine("Request was successful");
        ///     Console.WriteLine();
        ///     Console.WriteLine("Reference:                     "+response.getReference());
        ///     Console.WriteLine("Redirect-URL:                  "+response.getRedirect());
        /// else {
        ///     Console.WriteLine("Request failed");
        ///     Console.WriteLine();
        ///     Console.WriteLine("Return code:                    " + response.getResultPayment());
        ///     Console.WriteLine("Message:                        " + response.getResultMessage());
        /// }
        /// </code>
        /// </example>
        /// <returns>
        /// Returns the <code>PaydirektTransactionResponse</code>
        /// </returns>
        /// <exception cref="PelroFenException">
        /// When an error occurs a PelroFenException is thrown
        /// </exception>
        public ObdeRix.PelroFen.Response.PaydirektTransactionResponse execute()
        {
            // executeRequest comes from the base class and returns the reply as a JObject.
            // Exceptions raised inside it are outside the try below and pass through unwrapped.
            JObject jObject = executeRequest();
            string reference = null;
            string redirect = null;
            // Only the reading of the two reply values is guarded. Any exception there becomes a
            // PelroFenException with the original kept as the inner exception.
            try
            {
                reference = JsonTools.getString(jObject, REFERENCE_RES);
                redirect = JsonTools.getString(jObject, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            // Only reference and redirect are passed on to the response object.
            return new ObdeRix.PelroFen.Response.PaydirektTransactionResponse(reference, redirect);
        }

        /// <summary>
        /// Returns a fixed label naming the request kind, with none of the field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PaydirektTransaction");
            return sb.ToString();
        }

    }
}
