/*
 * Holds the settings of one project under a merchant: its id, the password used as the signing
 * key, and two timeout values. It is the factory for the request objects of each payment method.
 * Every create method except createShoppingCartItem passes this project to the new request as the
 * first constructor argument, which ties each request to the project that built it. The factories
 * forward their arguments in order and check nothing themselves. getHash signs text with an
 * HMAC-MD5 keyed by the password, and log forwards messages to the owning merchant.
 */
using System;
using System.Security.Cryptography;
using System.Text;

using ObdeRix.PelroFen.Request;

namespace ObdeRix.PelroFen
{
    public class Project
    {
        /// <summary>
        /// Owning merchant; log calls straight through to it, so it must be non-null by the time
        /// log is used.
        /// </summary>
        protected Merchant merchant;
        protected int id;
        /// <summary>
        /// Secret key for getHash; the constructor rejects null, so a project built through it
        /// starts with a key that can be encoded.
        /// </summary>
        protected string password;
        /// <summary>
        /// Both timeouts stay at the int default of zero until a setter is called, and no range is
        /// checked on them in this class.
        /// </summary>
        protected int connectTimeout;
        protected int readTimeout;

        /// <summary>
        /// Only the password is validated, and the check runs before any field is assigned. A null
        /// merchant or any id is accepted as given. The failure is a plain Exception, not
        /// PelroFenException, so callers that catch only the SDK exception types will not see it.
        /// </summary>
        public Project(Merchant merchant, int id, string password)
        {
            if (password == null) throw new Exception("'password' is a mandatory field");

            this.merchant = merchant;
            this.id = id;
            this.password = password;
        }

        public Merchant getMerchant()
        {
            return merchant;
        }

        public int getId()
        {
            return id;
        }

        public string getPassword()
        {
            return password;
        }

        public int getConnectTimeout()
        {
            return connectTimeout;
        }

        /// <summary>
        /// Stores the value unchanged; zero or negative values are not rejected here.
        /// </summary>
        public void setConnectTimeout(int connectTimeout)
        {
            this.connectTimeout = connectTimeout;
        }

        public int getReadTimeout()
        {
            return readTimeout;
        }

        /// <summary>
        /// Same as the connect timeout setter: no validation, the value is kept as passed.
        /// </summary>
        public void setReadTimeout(int readTimeout)
        {
            this.readTimeout = readTimeout;
        }

        /**
           * @param bic
           * @return a new EpsBankstatusRequest instance
           */
        public EpsBankstatusRequest createEpsBankstatusRequest(string bic)
        {
            // The bic is forwarded as given; the factory does no format or null check on it.
            return new EpsBankstatusRequest(this, bic);
        }

        /**
           * @return a new EpsIssuerListRequest instance
           */
        public EpsIssuerListRequest createEpsIssuerListRequest()
        {
            // Needs nothing but the project, so it can be called as soon as the project exists.
            return new EpsIssuerListRequest(this);
        }

        /**
           * @param merchantTxId
           * @param amount
           * @param currency
           * @param purpose
           * @param bic
           * @param urlRedirect
           * @param urlNotify
           * @param kassenzeichen
           * @return a new EpsTransactionRequest instance
           */
        public EpsTransactionRequest createEpsTransactionRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string bic,
                string urlRedirect,
                string urlNotify,
                string kassenzeichen
            )
        {
            // Arguments are forwarded in declared order. Amount is an int and currency a separate
            // string, so this factory does no unit or currency conversion; kassenzeichen comes
            // last.
            return new EpsTransactionRequest(this, merchantTxId, amount, currency, purpose, bic, urlRedirect, urlNotify,
                kassenzeichen);
        }

        /**
           * @param bic
           * @return a new GiropayBankstatusRequest instance
           */
        public GiropayBankstatusRequest createGiropayBankstatusRequest(string bic)
        {
            // Giropay counterpart of createEpsBankstatusRequest: one bic, forwarded unchanged.
            return new GiropayBankstatusRequest(this, bic);
        }

        /**
           * @return a new GiropayIssuerListRequest instance
           */
        public GiropayIssuerListRequest createGiropayIssuerListRequest()
        {
            // Parameterless like the eps issuer list; only the project is passed.
            return new GiropayIssuerListRequest(this);
        }

        /**
           * parameters description: see {@link GiropayIDCheckRequest}
           */
        public GiropayIDCheckRequest createGiropayIDCheckRequest(
                string merchantTxId,
                string bic,
                string iban,
                string info1Label,
                string info2Label,
                string info3Label,
                string info4Label,
                string info5Label,
                string info1Text,
                string info2Text,
                string info3Text,
                string info4Text,
                string info5Text,
                string urlRedirect,
                string urlNotify
            )
        {
            // The five label and text pairs go to the constructor as ten separate strings: all
            // five labels first, then all five texts, matching this method's parameter order. All
            // are strings, so a swapped pair would still compile. Keep this grouping exact when
            // editing.
            return new GiropayIDCheckRequest(this, merchantTxId, bic, iban, info1Label, info2Label, info3Label, info4Label,
                info5Label, info1Text, info2Text, info3Text, info4Text, info5Text, urlRedirect, urlNotify);
        }

        /**
           * parameters description: see {@link GiropayTransactionRequest}
           * @param giropayMerchantId
           * @return a new GiropayTransactionRequest instance
           */
        public GiropayTransactionRequest createGiropayTransactionRequest(
                string giropayMerchantId,
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string shoppingCartType,
                string shippingAddresseFirstName,
                string shippingAddresseLastName,
                string shippingCompany,
                string shippingAdditionalAddressInformation,
                string shippingStreet,
                string shippingStreetNumber,
                string shippingZipCode,
                string shippingCity,
                string shippingCountry,
                string shippingEmail,
                string merchantOrderReferenceNumber,
                ShoppingCartItem[] cart,
                string deliveryType,
                string urlRedirect,
                string urlNotify,
                string kassenzeichen
            )
        {
            // The three nulls after purpose and the trailing null after kassenzeichen fill
            // constructor parameters that this factory does not expose. A request built here
            // always carries null in those four positions. Every other value, including the cart
            // array, is forwarded in declared order.
            return new GiropayTransactionRequest(this, giropayMerchantId, merchantTxId, amount, currency, purpose, null, null, null,
                shoppingCartType, shippingAddresseFirstName, shippingAddresseLastName, shippingCompany,
                shippingAdditionalAddressInformation, shippingStreet, shippingStreetNumber, shippingZipCode, shippingCity,
                shippingCountry, shippingEmail, merchantOrderReferenceNumber, cart, deliveryType, urlRedirect, urlNotify,
                kassenzeichen, null);
        }

        /**
           * parameters description: see {@link GiropayTransactionWithGiropayIDRequest}
           * @return a new GiropayTransactionWithGiropayIDRequest instance
           */
        public GiropayTransactionWithGiropayIDRequest createGiropayTransactionWithGiropayIDRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string bic,
                string iban,
                string info1Label,
                string info2Label,
                string info3Label,
                string info4Label,
                string info5Label,
                string info1Text,
                string info2Text,
                string info3Text,
                string info4Text,
                string info5Text,
                string urlRedirect,
                string urlNotify
            )
        {
            // Takes every parameter of createGiropayIDCheckRequest, adds amount, currency and
            // purpose after merchantTxId, and forwards them one per line in that same order. No
            // kassenzeichen is accepted.
            return new GiropayTransactionWithGiropayIDRequest(
                this,
                merchantTxId,
                amount,
                currency,
                purpose,
                bic,
                iban,
                info1Label,
                info2Label,
                info3Label,
                info4Label,
                info5Label,
                info1Text,
                info2Text,
                info3Text,
                info4Text,
                info5Text,
                urlRedirect,
                urlNotify
            );
        }

        /**
           * @return a new IdealIssuerListRequest instance
           */
        public IdealIssuerListRequest createIdealIssuerListRequest()
        {
            // The iDEAL issuer list needs only the project, like the eps and Giropay issuer list
            // factories.
            return new IdealIssuerListRequest(this);
        }

        /**
           * parameters description: see {@link IdealPaymentRequest}
           * @return a new IdealPaymentRequest instance
           */
        public IdealPaymentRequest createIdealPaymentRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string issuer,
                string urlRedirect,
                string urlNotify,
                string kassenzeichen
            )
        {
            // Unlike the eps and Giropay transaction factories, the bank is selected through an
            // issuer string rather than a bic. It is forwarded as given, between purpose and
            // urlRedirect.
            return new IdealPaymentRequest(
                this,
                merchantTxId,
                amount,
                currency,
                purpose,
                issuer,
                urlRedirect,
                urlNotify,
                kassenzeichen
            );
        }

        /**
           * @return a new IdealPaymentRefundRequest instance
           */
        public IdealPaymentRefundRequest createIdealPaymentRefundRequest(
                string merchantTxId,
                int amount,
                string currency,
                string reference
            )
        {
            // The only refund factory in this class without a purpose parameter. It takes just
            // merchantTxId, amount, currency and reference, and no kassenzeichen.
            return new IdealPaymentRefundRequest(this, merchantTxId, amount, currency, reference);
        }

        /**
          * parameters description: see {@link CreditCardTransactionRequest}
          * 
          * @return a new CreditCardTransactionRequest instance
          */
        public CreditCardTransactionRequest createCreditCardTransactionRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string type,
                string locale,
                int mobile,
                string pkn,
                int recurring,
                string urlRedirect,
                string urlNotify,
                string tds2Address,
                string tds2Postcode,
                string tds2City,
                string tds2Country,
                string tds2Optional,
                string kassenzeichen
            )
        {
            // mobile and recurring are plain ints, so they cannot be passed as null here. The five
            // tds2 strings sit between urlNotify and kassenzeichen and are forwarded in that
            // order.
            return new CreditCardTransactionRequest(
                this,
                merchantTxId,
                amount,
                currency,
                purpose,
                type,
                locale,
                mobile,
                pkn,
                recurring,
                urlRedirect,
                urlNotify,
                tds2Address,
                tds2Postcode,
                tds2City,
                tds2Country,
                tds2Optional,
                kassenzeichen
            );
        }

        /**
           * parameters description: see {@link CreditCardGetPKNRequest}
           * 
           * @return a new CreditCardGetPKNRequest instance
           */
        public CreditCardGetPKNRequest createCreditCardGetPKNRequest(string reference)
        {
            // Built from a single reference string; the only other argument passed is the project
            // itself.
            return new CreditCardGetPKNRequest(this, reference);
        }

        /**
           * parameters description: see {@link CreditCardRecurringTransactionRequest}
           * 
           * @return a new CreditCardRecurringTransactionRequest
           * instance
           */
        public CreditCardRecurringTransactionRequest createCreditCardRecurringTransactionRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string type,
                string pkn,
                int? recurring,
                string urlNotify,
                string kassenzeichen
            )
        {
            // Unlike createCreditCardTransactionRequest, recurring is a nullable int here, so null
            // can be passed. There is no urlRedirect, locale or mobile, only urlNotify.
            return new CreditCardRecurringTransactionRequest(this, merchantTxId, amount, currency, purpose, type, pkn,
                recurring,
                urlNotify, kassenzeichen);
        }

        /**
           * parameters description: see {@link CreditCardCaptureRequest}
           * 
           * @return a new CreditCardCaptureRequest instance
           */
        public CreditCardCaptureRequest createCreditCardCaptureRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string reference,
                string kassenzeichen
            )
        {
            // Parameter order puts purpose before reference. The Maestro and PayPal capture
            // factories put reference before purpose, so moving a call from one to the other needs
            // those two strings swapped.
            return new CreditCardCaptureRequest(
                this,
                merchantTxId,
                amount,
                currency,
                purpose,
                reference,
                kassenzeichen
            );
        }

        /**
           * parameters description: see {@link CreditCardRefundRequest}
           * 
           * @return a new CreditCardRefundRequest instance
           */
        public CreditCardRefundRequest createCreditCardRefundRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string reference,
                string kassenzeichen
            )
        {
            // Same parameter list and order as createCreditCardCaptureRequest, purpose before
            // reference, forwarded to the refund request.
            return new CreditCardRefundRequest(
                this,
                merchantTxId,
                amount,
                currency,
                purpose,
                reference,
                kassenzeichen
            );
        }

        /**
           * parameters description: see {@link CreditCardCancelRequest}
           * 
           * @return a new CreditCardCancelRequest instance
           */
        public CreditCardCancelRequest createCreditCardCancelRequest(
                string merchantTxId,
                string reference
            )
        {
            // A cancel takes no amount or currency, only the merchant transaction id and the
            // reference.
            return new CreditCardCancelRequest(this, merchantTxId, reference);
        }

        /**
           * @return a new DirectDebitTransactionRequest instance
           */
        public DirectDebitTransactionRequest createDirectDebitTransactionRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string type,
                string bankcode,
                string bankaccount,
                string iban,
                string accountHolder,
                string mandateReference,
                string mandateSignedOn,
                string mandateReceiverName,
                int mandateSequence,
                string pkn,
                string urlNotify,
                string kassenzeichen
            )
        {
            // Both a bankcode and bankaccount pair and an iban are accepted, and all three are
            // forwarded without this factory choosing between them. mandateSequence is a plain
            // int, so it cannot be null here.
            return new DirectDebitTransactionRequest(
                this,
                merchantTxId,
                amount,
                currency,
                purpose,
                type,
                bankcode,
                bankaccount,
                iban,
                accountHolder,
                mandateReference,
                mandateSignedOn,
                mandateReceiverName,
                mandateSequence,
                pkn,
                urlNotify,
                kassenzeichen
            );
        }

        /**
           * @return a new DirectDebitTransactionWithPaymentPageRequest instance
           */
        public DirectDebitTransactionWithPaymentPageRequest createDirectDebitTransactionWithPaymentPageRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string type,
                string locale,
                int mobile,
                string mandateReference,
                string mandateSignedOn,
                string mandateReceiverName,
                int mandateSequence,
                string pkn,
                string urlRedirect,
                string urlNotify,
                string kassenzeichen
            )
        {
            // Unlike createDirectDebitTransactionRequest, no bank details or account holder are
            // taken; locale, mobile and urlRedirect appear instead. The mandate fields and pkn
            // keep the same relative order.
            return new DirectDebitTransactionWithPaymentPageRequest(
                this,
                merchantTxId,
                amount,
                currency,
                purpose,
                type,
                locale,
                mobile,
                mandateReference,
                mandateSignedOn,
                mandateReceiverName,
                mandateSequence,
                pkn,
                urlRedirect,
                urlNotify,
                kassenzeichen
            );
        }

        /**
           * @return a new DirectDebitCaptureRequest instance
           */
        public DirectDebitCaptureRequest createDirectDebitCaptureRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string reference,
                string kassenzeichen
            )
        {
            // Same shape and order as createCreditCardCaptureRequest: purpose before reference,
            // kassenzeichen last.
            return new DirectDebitCaptureRequest(this, merchantTxId, amount, currency, purpose, reference, kassenzeichen);
        }

        /**
           * @return a new DirectDebitRefundRequest instance
           */
        public DirectDebitRefundRequest createDirectDebitRefundRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string reference,
                string kassenzeichen
            )
        {
            // Mirrors createDirectDebitCaptureRequest for refunds, with an identical parameter
            // order.
            return new DirectDebitRefundRequest(this, merchantTxId, amount, currency, purpose, reference, kassenzeichen);
        }

        /**
           * @return a new DirectDebitCancelRequest instance
           */
        public DirectDebitCancelRequest createDirectDebitCancelRequest(
                string merchantTxId,
                string reference
            )
        {
            // Same two-string shape as createCreditCardCancelRequest.
            return new DirectDebitCancelRequest(this, merchantTxId, reference);
        }

        /**
           * @return a new PaypalTransactionRequest instance
           */
        public PaypalTransactionRequest createPaypalTransactionRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string type,
                string urlRedirect,
                string urlNotify,
                string kassenzeichen
            )
        {
            // The type string is forwarded unchanged before urlRedirect; this factory does not
            // check its value.
            return new PaypalTransactionRequest(this, merchantTxId, amount, currency, purpose, type, urlRedirect, urlNotify,
                kassenzeichen);
        }

        /**
           * @return a new ToolsGetTransactionRequest instance
           */
        public ToolsGetTransactionRequest createToolsGetTransactionRequest(string reference)
        {
            // Takes only a reference, like the sender info and get-PKN factories.
            return new ToolsGetTransactionRequest(this, reference);
        }

        /**
           * @return a new GiropaySenderInfoRequest instance
           */
        public GiropaySenderInfoRequest createGiropaySenderInfoRequest(string reference)
        {
            // One of several sender info factories that each take a single reference; this one
            // builds the Giropay variant.
            return new GiropaySenderInfoRequest(this, reference);
        }

        /**
           * @return a new EpcGetRequest instance
           */
        public EpcGetRequest createEpcGetRequest(
                string girocodeReference,
                string format,
                int resolution
            )
        {
            // resolution is a plain int and format a string; both are forwarded without range or
            // value checks.
            return new EpcGetRequest(this, girocodeReference, format, resolution);
        }

        /**
           * @return a new EpcCreateRequest instance
           */
        public EpcCreateRequest createEpcCreateRequest(
                int amount,
                string currency,
                string purposetext,
                string paymentreference,
                string purposecode,
                string infotext,
                string receiverName,
                string receiverIban,
                string receiverBic,
                string format,
                int resolution
            )
        {
            // Unlike the payment factories, this takes no merchantTxId and no URLs. Receiver name,
            // iban and bic follow the text fields, and format and resolution come last, as in
            // createEpcGetRequest.
            return new EpcCreateRequest(
                this,
                amount,
                currency,
                purposetext,
                paymentreference,
                purposecode,
                infotext,
                receiverName,
                receiverIban,
                receiverBic,
                format,
                resolution
            );
        }

        /**
           * @return a new SofortUwTransactionRequest instance
           */
        public SofortUwTransactionRequest createSofortUwTransactionRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string bic,
                string urlRedirect,
                string urlNotify
            )
        {
            // Takes no kassenzeichen, unlike most transaction factories in this class. The seven
            // values are forwarded in declared order.
            return new SofortUwTransactionRequest(this, merchantTxId, amount, currency, purpose, bic, urlRedirect, urlNotify);
        }

        /**
           * @return a new PaydirektTransactionRequest instance
           */
        public PaydirektTransactionRequest createPaydirektTransactionRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string type,
                int? securedAuth,
                string securedAuthUntil,
                string shoppingCartType,
                string customerId,
                int? shippingAmount,
                string shippingAddresseFirstName,
                string shippingAddresseLastName,
                string shippingCompany,
                string shippingAdditionalAddressInformation,
                string shippingStreet,
                string shippingStreetNumber,
                string shippingZipCode,
                string shippingCity,
                string shippingCountry,
                string shippingEmail,
                string merchantReconciliationReferenceNumber,
                int? orderAmount,
                string orderId,
                ShoppingCartItem[] cart,
                string invoiceId,
                string customerMail,
                int? minimumAge,
                string urlRedirect,
                string urlNotify,
                string kassenzeichen
            )
        {
            // All thirty parameters are forwarded in declared order. The four nullable ints
            // (securedAuth, shippingAmount, orderAmount, minimumAge) accept null, while amount
            // must always be given. The shipping strings keep the same sequence as in
            // createGiropayTransactionRequest.
            return new PaydirektTransactionRequest(this, merchantTxId, amount, currency, purpose, type, securedAuth,
                securedAuthUntil, shoppingCartType, customerId, shippingAmount, shippingAddresseFirstName,
                shippingAddresseLastName, shippingCompany, shippingAdditionalAddressInformation, shippingStreet,
                shippingStreetNumber, shippingZipCode, shippingCity, shippingCountry, shippingEmail,
                merchantReconciliationReferenceNumber, orderAmount, orderId, cart, invoiceId, customerMail, minimumAge,
                urlRedirect, urlNotify, kassenzeichen);
        }

        /**
           * @return a new PaydirektCaptureRequest instance
           */
        public PaydirektCaptureRequest createPaydirektCaptureRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string reference,
                string merchantReconciliationReferenceNumber,
                bool? finalCapture,
                string kassenzeichen
            )
        {
            // finalCapture is a nullable bool, so callers can pass true, false or null; the
            // factory forwards it unchanged before kassenzeichen.
            return new PaydirektCaptureRequest(this, merchantTxId, amount, currency, purpose, reference,
                merchantReconciliationReferenceNumber, finalCapture, kassenzeichen);
        }

        /**
           * @return a new PaydirektRefundRequest instance
           */
        public PaydirektRefundRequest createPaydirektRefundRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string reference,
                string merchantReconciliationReferenceNumber
            )
        {
            // Takes the reconciliation reference like the capture does, but no finalCapture and no
            // kassenzeichen.
            return new PaydirektRefundRequest(this, merchantTxId, amount, currency, purpose, reference,
                merchantReconciliationReferenceNumber);
        }

        /**
           * @return a new PaydirektCancelRequest instance
           */
        public PaydirektCancelRequest createPaydirektCancelRequest(
                string merchantTxId,
                string reference
            )
        {
            // Same two-string cancel shape as the credit card and direct debit variants.
            return new PaydirektCancelRequest(this, merchantTxId, reference);
        }

        /**
           * @return a new ShoppingCartItem instance
           */
        public ShoppingCartItem createShoppingCartItem(
                string name,
                string ean,
                decimal quantity,
                int? grossAmount
            )
        {
            // The only factory here that does not pass the project: the item is a plain value
            // whose type matches the cart array parameters of the Giropay, Paydirekt and payment
            // page factories. quantity is a decimal, so fractional quantities are representable,
            // and grossAmount may be null.
            return new ShoppingCartItem(
                name,
                ean,
                quantity,
                grossAmount
            );
        }

        /**
           * @return a new PaymentPageProjectsRequest instance
           */
        public PaymentPageProjectsRequest createPaymentPageProjectsRequest()
        {
            // Needs only the project, like the issuer list factories.
            return new PaymentPageProjectsRequest(this);
        }

        /**
           * @return a new PaymentPageRequest instance
           */
        public PaymentPageRequest createPaymentPageRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string description,
                int? pagetype,
                string expirydate,
                int? single,
                int? timeout,
                string txType,
                string locale,
                string paymethods,
                string payprojects,
                string organization,
                int? freeamount,
                string fixedvalues,
                int? minamount,
                int? maxamount,
                string orderid,
                string projectlist,
                string pkn,
                int test,
                int? certdata,
                string otherpayments,
                string paydirektShoppingCartType,
                string paydirektShippingFirstName,
                string paydirektShippingLastName,
                string paydirektShippingCompany,
                string paydirektShippingAdditionalAddressInformation,
                string paydirektShippingStreet,
                string paydirektShippingStreetNumber,
                string paydirektShippingZipCode,
                string paydirektShippingCity,
                string paydirektShippingCountry,
                string paydirektShippingEmail,
                string paydirektMerchantReconciliationReferenceNumber,
                ShoppingCartItem[] paydirektCart,
                string paydirektDeliveryType,
                string successUrl,
                string backUrl,
                string failUrl,
                string notifyUrl,
                string tds2Address,
                string tds2Postcode,
                string tds2City,
                string tds2Country,
                string tds2Optional,
                string mandateReference,
                string mandateSignedOn,
                string mandateReceiverName,
                int? mandateSequence,
                string informationText,
                string kassenzeichen,
                int? qrcodeReturn
            )
        {
            // All fifty-four parameters are forwarded positionally in declared order. Many
            // neighbours are strings, so a swap compiles silently; any change to the parameter
            // list must be mirrored exactly in this call. Apart from amount, test is the only
            // non-nullable int; the other numeric options accept null.
            return new PaymentPageRequest(this, merchantTxId, amount, currency, purpose, description, pagetype, expirydate,
                single, timeout, txType, locale, paymethods, payprojects, organization, freeamount, fixedvalues, minamount,
                maxamount, orderid, projectlist, pkn, test, certdata, otherpayments, paydirektShoppingCartType,
                paydirektShippingFirstName, paydirektShippingLastName, paydirektShippingCompany,
                paydirektShippingAdditionalAddressInformation, paydirektShippingStreet, paydirektShippingStreetNumber,
                paydirektShippingZipCode, paydirektShippingCity, paydirektShippingCountry, paydirektShippingEmail,
                paydirektMerchantReconciliationReferenceNumber, paydirektCart, paydirektDeliveryType, successUrl, backUrl,
                failUrl, notifyUrl, tds2Address, tds2Postcode, tds2City, tds2Country, tds2Optional,
                mandateReference, mandateSignedOn, mandateReceiverName, mandateSequence, informationText, kassenzeichen,
                qrcodeReturn);
        }

        /**
           * @return a new BlueCodeTransactionRequest instance
           */
        public BlueCodeTransactionRequest createBlueCodeTransactionRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string urlRedirect,
                string urlNotify,
                string kassenzeichen
            )
        {
            // No type or locale is taken; the remaining values go through in declared order, with
            // kassenzeichen last.
            return new BlueCodeTransactionRequest(this, merchantTxId, amount, currency, purpose, urlRedirect, urlNotify,
                kassenzeichen);
        }

        /**
          * @return a new MaestroTransactionRequest instance
          */
        public MaestroTransactionRequest createMaestroTransactionRequest(
                string merchantTxId,
                int amount,
                string currency,
                string purpose,
                string type,
                string locale,
                int mobile,
                string urlRedirect,
                string urlNotify,
                string kassenzeichen
            )
        {
            // Takes the credit card transaction parameters minus pkn, recurring and the tds2
            // fields, in the same order otherwise.
            return new MaestroTransactionRequest(this, merchantTxId, amount, currency, purpose, type, locale, mobile,
                urlRedirect, urlNotify, kassenzeichen);
        }


        /**
           * @return a new MaestroCaptureRequest instance
           */
        public MaestroCaptureRequest createMaestroCaptureRequest(
                string merchantTxId,
                int amount,
                string currency,
                string reference,
                string purpose,
                string kassenzeichen
            )
        {
            // Here reference comes before purpose, the reverse of createCreditCardCaptureRequest.
            // Both are strings, so a swapped pair would still compile.
            return new MaestroCaptureRequest(this, merchantTxId, amount, currency, reference, purpose, kassenzeichen);
        }

        /**
           * @return a new MaestroRefundRequest instance
           */
        public MaestroRefundRequest createMaestroRefundRequest(
                string merchantTxId,
                int amount,
                string currency,
                string reference,
                string purpose,
                string kassenzeichen
            )
        {
            // Same order as createMaestroCaptureRequest: reference before purpose, kassenzeichen
            // last.
            return new MaestroRefundRequest(this, merchantTxId, amount, currency, reference, purpose, kassenzeichen);
        }

        /**
           * @return a new EpsSenderInfoRequest instance
           */
        public EpsSenderInfoRequest createEpsSenderInfoRequest(string reference)
        {
            // eps sender info, built from a single reference like the Giropay variant.
            return new EpsSenderInfoRequest(this, reference);
        }

        /**
           * @return a new IdealSenderInfoRequest instance
           */
        public IdealSenderInfoRequest createIdealSenderInfoRequest(string reference)
        {
            // iDEAL sender info; same single-reference shape.
            return new IdealSenderInfoRequest(this, reference);
        }

        /**
           * @return a new CreditCardSenderInfoRequest instance
           */
        public CreditCardSenderInfoRequest createCreditCardSenderInfoRequest(string reference)
        {
            // Credit card sender info; same single-reference shape.
            return new CreditCardSenderInfoRequest(this, reference);
        }

        /**
           * @return a new DirectDebitSenderInfoRequest instance
           */
        public DirectDebitSenderInfoRequest createDirectDebitSenderInfoRequest(string reference)
        {
            // Direct debit sender info; same single-reference shape.
            return new DirectDebitSenderInfoRequest(this, reference);
        }


        /**
          * @return a new DirectDebitGetPKNRequest instance
          */
        public DirectDebitGetPKNRequest createDirectDebitGetPKNRequest(string reference)
        {
            // Direct debit counterpart of createCreditCardGetPKNRequest, built from a reference
            // alone.
            return new DirectDebitGetPKNRequest(this, reference);
        }


        /**
           * @return a new PaypalCaptureRequest instance
           */
        public PaypalCaptureRequest createPaypalCaptureRequest(
                string merchantTxId,
                int amount,
                string currency,
                string reference,
                string purpose,
                string kassenzeichen)
        {
            // Takes kassenzeichen last, with reference before purpose as in the Maestro capture.
            return new PaypalCaptureRequest(this, merchantTxId, amount, currency, reference, purpose, kassenzeichen);
        }

        /**
           * @return a new PaypalRefundRequest instance
           */
        public PaypalRefundRequest createPaypalRefundRequest(
                string merchantTxId,
                int amount,
                string currency,
                string reference,
                string purpose)
        {
            // Same order as createPaypalCaptureRequest but without kassenzeichen.
            return new PaypalRefundRequest(this, merchantTxId, amount, currency, reference, purpose);
        }

        /**
          * @return a new PaymentPageCaptureRequest instance
          */
        public PaymentPageCaptureRequest createPaymentPageCaptureRequest(
                string merchantTxId,
                int amount,
                string currency,
                string reference,
                string purpose,
                string txreference)
        {
            // reference and txreference are distinct strings with purpose between them. None is
            // type-checked against the others, so all three must stay in place.
            return new PaymentPageCaptureRequest(this, merchantTxId, amount, currency, reference, purpose, txreference);
        }

        /**
          * @return a new PaymentPageRefundRequest instance
          */
        public PaymentPageRefundRequest createPaymentPageRefundRequest(
                string merchantTxId,
                int amount,
                string currency,
                string reference,
                string purpose,
                string txreference)
        {
            // Same six-value order as createPaymentPageCaptureRequest.
            return new PaymentPageRefundRequest(this, merchantTxId, amount, currency, reference, purpose, txreference);
        }

        /**
          * @return a new BlueCodeRefundRequest instance
          */
        public BlueCodeRefundRequest createBlueCodeRefundRequest(
                string merchantTxId,
                int amount,
                string currency,
                string reference,
                string purpose)
        {
            // Like createPaypalRefundRequest: reference before purpose and no kassenzeichen.
            return new BlueCodeRefundRequest(this, merchantTxId, amount, currency, reference, purpose);
        }

        /// <summary>
        /// calculates the HMAC MD5 hash value
        /// </summary>
        /// <param name="input">Input string</param>
        /// <returns>hexadecimal hash string</returns>
        public string getHash(string input)
        {
            // Any failure inside, such as a null input making GetBytes throw, is rethrown as
            // PelroFenException with the original as the inner exception.
            try
            {
                // The key is the UTF-8 bytes of the project password, so the same input yields the
                // same hash only under the same password.
                using (HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(password)))
                {
                    // MD5 yields 16 bytes, which BitConverter writes as uppercase hex pairs joined
                    // by dashes. For example, bytes 0x0A and 0xFF become "0A-FF", and removing the
                    // dashes leaves "0AFF". The result is always 32 uppercase hex characters.
                    return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", String.Empty);
                }
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error calculating hash value", e);
            }
        }

        /**
           * @param msg
           */
        public void log(string msg)
        {
            // Delegates to the merchant, which drops the message when it has no logger and prints
            // logger failures to the console instead of throwing.
            merchant.log(msg);
        }

    }
}
