/*
 * Maps each payment operation to an HTTPS endpoint URL for one chosen environment and reports a
 * fixed SDK version string. The constructor reads an environment name and calls exactly one of two
 * URL loaders: the pre-production set or the production set. It then calls loadSdkProperties. All
 * state lives in protected mutable string fields, and the public getters simply return them. Any
 * later call to a loader overwrites every endpoint field and changes what the getters return from
 * then on. Many fields hold the very same URL, so two different getter names can return equal
 * strings.
 */
using System;

namespace ObdeRix.PelroFen
{
    public partial class PelroFenUrlProvider
    {
        // EPS bankstatus
        protected string epsBankstatusUrl;
        // EPS transaction
        protected string epsTransactionUrl;
        // EPS issuer
        protected string epsIssuerListUrl;
        // GiroPay bankstatus
        protected string giropayBankstatusUrl;
        // GiroPay ID Check
        protected string giropayIDCheckUrl;
        // GiroPay transaction
        protected string giropayTransactionUrl;
        // GiroPay transaction with GiroPay ID
        protected string giropayTransactionWithGiropayIDUrl;
        // GiroPay issuer
        protected string giropayIssuerListUrl;
        // GiroPay capture
        protected string giropayCaptureUrl;
        // GiroPay refund
        protected string giropayRefundUrl;
        // GiroPay cancel
        protected string giropayCancelUrl;
        // iDeal issuerlist
        protected string idealIssuerListUrl;
        // iDeal payment
        protected string idealPaymentUrl;
        // Credit card transaction
        protected string creditCardTransactionUrl;
        // Credit card pkn information
        protected string creditCardGetPKNUrl;
        // Credit card recurring transaction
        protected string creditCardRecurringTransactionUrl;
        // Direct debit transaction
        protected string directDebitTransactionUrl;
        // Direct debit transaction with payment page
        protected string directDebitTransactionWithPaymentPageUrl;
        // PayPal transaction
        protected string paypalTransactionUrl;
        // Tools GetTransaction
        protected string toolsGetTransactionUrl;
        // Girocode/EPC create
        protected string epcCreateUrl;
        // Girocode/EPC get
        protected string epcGetUrl;
        // SofortUeberweisung transaction
        protected string sofortUwTransactionUrl;
        // Paydirekt transaction
        protected string paydirektTransactionUrl;
        // Paydirekt capture
        protected string paydirektCaptureUrl;
        // Paydirekt refund
        protected string paydirektRefundUrl;
        // Paydirekt cancel
        protected string paydirektCancelUrl;
        // iDeal refund
        protected string idealPaymentRefundUrl;
        // Direct debit capture
        protected string directDebitCaptureUrl;
        // Direct debit refund
        protected string directDebitRefundUrl;
        // Direct debit cancel
        protected string directDebitCancelUrl;
        // Credit card capture
        protected string creditCardCaptureUrl;
        // Credit card refund
        protected string creditCardRefundUrl;
        // Credit card cancel
        protected string creditCardCancelUrl;
        // Payment page list of projects
        protected string paymentPageProjectsUrl;
        // Payment page init
        protected string paymentPageUrl;
        // BlueCode transaction
        protected string blueCodeTransactionUrl;
        // Maestro transaction
        protected string maestroTransactionUrl;
        // Maestro capture
        protected string maestroCaptureUrl;
        // Maestro refund
        protected string maestroRefundUrl;
        // GiroPay sender information
        protected string giropaySenderInfoUrl;
        // EPS sender information
        protected string epsSenderInfoUrl;
        // iDEAL sender information
        protected string idealSenderInfoUrl;
        // Credit card sender information
        protected string creditCardSenderInfoUrl;
        // Direct debit pkn information
        protected string directDebitGetPKNUrl;
        // Direct debit sender information
        protected string directDebitSenderInfoUrl;
        // Payment page capture
        protected string paymentPageCaptureUrl;
        // Payment page refund
        protected string paymentPageRefundUrl;
        // Paypal capture
        protected string paypalCaptureUrl;
        // Paypal refund
        protected string paypalRefundUrl;
        // BlueCode refund
        protected string blueCodeRefundUrl;
		// Klarna transaction
		protected string klarnaTransactionUrl;
		// Klarna capture
		protected string klarnaCaptureUrl;
		// Klarna refund
		protected string klarnaRefundUrl;
		// Klarna cancel
		protected string klarnaCancelUrl;
        // Apple Pay transaction
        protected string applePayTransactionUrl;
        // Apple Pay capture
        protected string applePayCaptureUrl;
        // Apple Pay refund
        protected string applePayRefundUrl;
        // Apple Pay cancel
        protected string applePayCancelUrl;
        // Google Pay transaction
        protected string googlePayTransactionUrl;
        // Google Pay capture
        protected string googlePayCaptureUrl;
        // Google Pay refund
        protected string googlePayRefundUrl;
        // Google Pay cancel
        protected string googlePayCancelUrl;
        // directUeberweisung transaction
        protected string direktubwTransactionUrl;
        // wero transaction
        protected string weroTransactionUrl;
        // wero refund
        protected string weroRefundUrl;
        // sdk version
        protected string sdkVersion;

        /// <summary>
        /// Picks the URL set from environment and then sets the version, so every getter returns a
        /// non-null string once construction finishes. For example, "GC2-PREPROD" or "gc2-Preprod"
        /// selects pre-production. "prod", "" and null all select production.
        /// </summary>
        public PelroFenUrlProvider(String environment)
        {
            // The static string.Equals with OrdinalIgnoreCase compares character codes without
            // culture rules and ignores case. It returns false for a null argument instead of
            // throwing. No trimming is done, so "gc2-preprod " with a trailing space falls through
            // to production.
            if (string.Equals(environment, "gc2-preprod", StringComparison.OrdinalIgnoreCase))
            {
                // Replaces all 66 endpoint fields with pre-production URLs and leaves sdkVersion
                // null until the call below.
                loadPelroFenPreprodUrls();
            } else
            {
                // Any value that is not the pre-production name ends up here, including typos and
                // unknown names. A mistyped test environment therefore talks to production without
                // any error or warning.
                loadPelroFenProdUrls();
            }
            // None of the URL loaders write sdkVersion, so this call alone makes getSdkVersion
            // return a value. Without it the endpoints would still work, but the version would
            // stay null.
            loadSdkProperties();
        }

        /// <summary>
        /// Overwrites every endpoint field with the obderix payment host and leaves sdkVersion
        /// alone. Its paths carry an extra "api" segment compared with the production and
        /// pre-production sets ("/pelrofen/api/v2/..." against "/pelrofen/v2/..."). Paths therefore
        /// cannot be copied between the two families unchanged. Because it is protected, a subclass
        /// can call it after the base constructor to replace all endpoints at once.
        /// </summary>
        protected void loadPelroFenUrls()
        {
            // Assignments follow one fixed order that all four loaders share. A new endpoint field
            // must be added to each loader; otherwise it keeps whatever an earlier loader wrote,
            // or null if none wrote it.
            epsBankstatusUrl = "https://payment.obderix.example/pelrofen/api/v2/eps/bankstatus";
            // EPS start uses the generic transaction/start route that most payment methods share.
            // Nothing in this path tells the payment methods apart.
            epsTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            epsIssuerListUrl = "https://payment.obderix.example/pelrofen/api/v2/eps/issuer";
            // Bank status and issuer lookups are among the few routes with a method-specific
            // segment (eps/, giropay/, ideal/) rather than the shared transaction/ segment.
            giropayBankstatusUrl = "https://payment.obderix.example/pelrofen/api/v2/giropay/bankstatus";
            giropayIssuerListUrl = "https://payment.obderix.example/pelrofen/api/v2/giropay/issuer";
            // The ID check, the plain transaction and the transaction with ID on the next two
            // lines all resolve to one start URL. Their three getters therefore return equal
            // strings.
            giropayIDCheckUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            giropayTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            giropayTransactionWithGiropayIDUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            // Capture, refund and cancel for each method point at the shared transaction/capture,
            // transaction/refund and transaction/void routes, not at method-specific paths.
            giropayCaptureUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/capture";
            giropayRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
            // Every cancel field, in all four loaders, is assigned the void route; no route ends
            // in cancel.
            giropayCancelUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/void";
            idealIssuerListUrl = "https://payment.obderix.example/pelrofen/api/v2/ideal/issuer";
            idealPaymentUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            creditCardTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            // Card pkninfo sits under creditcard/. The direct-debit counterpart, assigned further
            // down, sits under directdebit/ with the same final segment.
            creditCardGetPKNUrl = "https://payment.obderix.example/pelrofen/api/v2/creditcard/pkninfo";
            // Recurring card transactions go to transaction/payment instead of transaction/start.
            // The direct-debit field on the next line shares this route.
            creditCardRecurringTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/payment";
            directDebitTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/payment";
            // With a payment page, direct debit goes back to transaction/start, so the two
            // direct-debit transaction fields differ only in their final path segment.
            directDebitTransactionWithPaymentPageUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            paypalTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            // The tools lookup is the only field that points at transaction/status.
            toolsGetTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/status";
            // The two girocode fields are the only ones under girocode/, with createepc and getepc
            // as their final segments.
            epcCreateUrl = "https://payment.obderix.example/pelrofen/api/v2/girocode/createepc";
            epcGetUrl = "https://payment.obderix.example/pelrofen/api/v2/girocode/getepc";
            sofortUwTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            paydirektTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            paydirektCaptureUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/capture";
            paydirektRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
            paydirektCancelUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/void";
            idealPaymentRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
            directDebitCaptureUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/capture";
            directDebitRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
            directDebitCancelUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/void";
            creditCardCaptureUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/capture";
            creditCardRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
            creditCardCancelUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/void";
            // Payment-page setup uses the paypage/ segment with projects and init. The
            // payment-page capture and refund fields assigned later use the shared transaction
            // routes.
            paymentPageProjectsUrl = "https://payment.obderix.example/pelrofen/api/v2/paypage/projects";
            paymentPageUrl = "https://payment.obderix.example/pelrofen/api/v2/paypage/init";
            blueCodeTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            maestroTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            maestroCaptureUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/capture";
            maestroRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
            // The giropay sender-info field sits under transaction/. The eps, ideal, creditcard
            // and directdebit sender-info fields that follow each sit under their own method
            // segment instead.
            giropaySenderInfoUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/senderinfo";
            epsSenderInfoUrl = "https://payment.obderix.example/pelrofen/api/v2/eps/senderinfo";
            idealSenderInfoUrl = "https://payment.obderix.example/pelrofen/api/v2/ideal/senderinfo";
            creditCardSenderInfoUrl = "https://payment.obderix.example/pelrofen/api/v2/creditcard/senderinfo";
            // Pairs with the card pkninfo field above: same final segment, directdebit/ in place
            // of creditcard/.
            directDebitGetPKNUrl = "https://payment.obderix.example/pelrofen/api/v2/directdebit/pkninfo";
            directDebitSenderInfoUrl = "https://payment.obderix.example/pelrofen/api/v2/directdebit/senderinfo";
            paymentPageCaptureUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/capture";
            paymentPageRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
            paypalCaptureUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/capture";
            paypalRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
            // blueCode gets a start and a refund field here but no capture or cancel field
            // anywhere in this class.
            blueCodeRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
			// Klarna, and the two wallet groups after it, each get the full start, capture, refund
			// and void set.
			klarnaTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
			klarnaCaptureUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/capture";
			klarnaRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
			klarnaCancelUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/void";
            applePayTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            applePayCaptureUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/capture";
            applePayRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
            applePayCancelUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/void";
            googlePayTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            googlePayCaptureUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/capture";
            googlePayRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
            googlePayCancelUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/void";
            // direktubw has only a start field, so this class exposes no capture, refund or cancel
            // URL for it.
            direktubwTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            // wero has start and refund fields only.
            weroTransactionUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/start";
            // Last assignment of this set. After it, all 66 endpoint fields hold URLs on one host
            // with the api path segment.
            weroRefundUrl = "https://payment.obderix.example/pelrofen/api/v2/transaction/refund";
        }

        /// <summary>
        /// Same fields and same paths as loadPelroFenUrls, on the dev host; the two sets differ only
        /// in host name. Calling it replaces every endpoint at once and leaves sdkVersion
        /// untouched.
        /// </summary>
        protected void loadPelroFenDevUrls()
        {
            // The dev set mirrors the loader above line for line, path for path. A side-by-side
            // comparison of the two loaders shows only the host name changing.
            epsBankstatusUrl = "https://dev.obderix.example/pelrofen/api/v2/eps/bankstatus";
            epsTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            epsIssuerListUrl = "https://dev.obderix.example/pelrofen/api/v2/eps/issuer";
            giropayBankstatusUrl = "https://dev.obderix.example/pelrofen/api/v2/giropay/bankstatus";
            giropayIssuerListUrl = "https://dev.obderix.example/pelrofen/api/v2/giropay/issuer";
            // As in every set, the ID check shares the start route with the two giropay
            // transaction fields.
            giropayIDCheckUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            giropayTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            giropayTransactionWithGiropayIDUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            giropayCaptureUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/capture";
            giropayRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
            giropayCancelUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/void";
            idealIssuerListUrl = "https://dev.obderix.example/pelrofen/api/v2/ideal/issuer";
            idealPaymentUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            creditCardTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            creditCardGetPKNUrl = "https://dev.obderix.example/pelrofen/api/v2/creditcard/pkninfo";
            // Recurring card payments again use transaction/payment rather than start.
            creditCardRecurringTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/payment";
            directDebitTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/payment";
            directDebitTransactionWithPaymentPageUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            paypalTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            // The status route, under the dev host.
            toolsGetTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/status";
            epcCreateUrl = "https://dev.obderix.example/pelrofen/api/v2/girocode/createepc";
            epcGetUrl = "https://dev.obderix.example/pelrofen/api/v2/girocode/getepc";
            sofortUwTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            paydirektTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            paydirektCaptureUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/capture";
            paydirektRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
            paydirektCancelUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/void";
            idealPaymentRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
            directDebitCaptureUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/capture";
            directDebitRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
            directDebitCancelUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/void";
            creditCardCaptureUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/capture";
            creditCardRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
            creditCardCancelUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/void";
            paymentPageProjectsUrl = "https://dev.obderix.example/pelrofen/api/v2/paypage/projects";
            paymentPageUrl = "https://dev.obderix.example/pelrofen/api/v2/paypage/init";
            blueCodeTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            maestroTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            maestroCaptureUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/capture";
            maestroRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
            // The giropay sender info keeps its transaction/ segment here, unlike the other
            // sender-info fields.
            giropaySenderInfoUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/senderinfo";
            epsSenderInfoUrl = "https://dev.obderix.example/pelrofen/api/v2/eps/senderinfo";
            idealSenderInfoUrl = "https://dev.obderix.example/pelrofen/api/v2/ideal/senderinfo";
            creditCardSenderInfoUrl = "https://dev.obderix.example/pelrofen/api/v2/creditcard/senderinfo";
            directDebitGetPKNUrl = "https://dev.obderix.example/pelrofen/api/v2/directdebit/pkninfo";
            directDebitSenderInfoUrl = "https://dev.obderix.example/pelrofen/api/v2/directdebit/senderinfo";
            paymentPageCaptureUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/capture";
            paymentPageRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
            paypalCaptureUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/capture";
            paypalRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
            blueCodeRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
			klarnaTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
			klarnaCaptureUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/capture";
			klarnaRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
			klarnaCancelUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/void";
            applePayTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            applePayCaptureUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/capture";
            applePayRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
            applePayCancelUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/void";
            googlePayTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            googlePayCaptureUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/capture";
            googlePayRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
            googlePayCancelUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/void";
            direktubwTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            weroTransactionUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/start";
            // Final dev assignment. Like the other loaders, it leaves sdkVersion as it was.
            weroRefundUrl = "https://dev.obderix.example/pelrofen/api/v2/transaction/refund";
        }

        /// <summary>
        /// Production set, loaded by the constructor for any environment other than gc2-preprod.
        /// Paths here drop the "api" segment. For example, the EPS start call is the production
        /// host followed by /pelrofen/v2/transaction/start.
        /// </summary>
        protected void loadPelroFenProdUrls()
        {
            // The production host with no api segment. Field order matches the other three
            // loaders, so the sets can be compared entry by entry.
            epsBankstatusUrl = "https://payment.pelrofen.example/pelrofen/v2/eps/bankstatus";
            // The production start route, shared by most transaction fields in this set.
            epsTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            epsIssuerListUrl = "https://payment.pelrofen.example/pelrofen/v2/eps/issuer";
            giropayBankstatusUrl = "https://payment.pelrofen.example/pelrofen/v2/giropay/bankstatus";
            giropayIssuerListUrl = "https://payment.pelrofen.example/pelrofen/v2/giropay/issuer";
            giropayIDCheckUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            giropayTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            giropayTransactionWithGiropayIDUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            giropayCaptureUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/capture";
            giropayRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
            giropayCancelUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/void";
            idealIssuerListUrl = "https://payment.pelrofen.example/pelrofen/v2/ideal/issuer";
            idealPaymentUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            creditCardTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            creditCardGetPKNUrl = "https://payment.pelrofen.example/pelrofen/v2/creditcard/pkninfo";
            // Recurring card and plain direct-debit transactions both use transaction/payment in
            // production as well.
            creditCardRecurringTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/payment";
            directDebitTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/payment";
            directDebitTransactionWithPaymentPageUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            paypalTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            // The status route for the tools lookup, production host.
            toolsGetTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/status";
            epcCreateUrl = "https://payment.pelrofen.example/pelrofen/v2/girocode/createepc";
            epcGetUrl = "https://payment.pelrofen.example/pelrofen/v2/girocode/getepc";
            sofortUwTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            paydirektTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            paydirektCaptureUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/capture";
            paydirektRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
            paydirektCancelUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/void";
            idealPaymentRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
            directDebitCaptureUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/capture";
            directDebitRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
            // Cancel maps to void here too, as it does for every cancel field.
            directDebitCancelUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/void";
            creditCardCaptureUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/capture";
            creditCardRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
            creditCardCancelUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/void";
            paymentPageProjectsUrl = "https://payment.pelrofen.example/pelrofen/v2/paypage/projects";
            paymentPageUrl = "https://payment.pelrofen.example/pelrofen/v2/paypage/init";
            blueCodeTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            maestroTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            maestroCaptureUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/capture";
            maestroRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
            // The giropay sender info stays under transaction/ in production.
            giropaySenderInfoUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/senderinfo";
            epsSenderInfoUrl = "https://payment.pelrofen.example/pelrofen/v2/eps/senderinfo";
            idealSenderInfoUrl = "https://payment.pelrofen.example/pelrofen/v2/ideal/senderinfo";
            creditCardSenderInfoUrl = "https://payment.pelrofen.example/pelrofen/v2/creditcard/senderinfo";
            directDebitGetPKNUrl = "https://payment.pelrofen.example/pelrofen/v2/directdebit/pkninfo";
            directDebitSenderInfoUrl = "https://payment.pelrofen.example/pelrofen/v2/directdebit/senderinfo";
            paymentPageCaptureUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/capture";
            paymentPageRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
            paypalCaptureUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/capture";
            paypalRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
            blueCodeRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
			klarnaTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
			klarnaCaptureUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/capture";
			klarnaRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
			klarnaCancelUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/void";
            applePayTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            applePayCaptureUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/capture";
            applePayRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
            applePayCancelUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/void";
            googlePayTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            googlePayCaptureUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/capture";
            googlePayRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
            googlePayCancelUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/void";
            direktubwTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            weroTransactionUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/start";
            // After this line the constructor's production branch is complete, and
            // loadSdkProperties runs next.
            weroRefundUrl = "https://payment.pelrofen.example/pelrofen/v2/transaction/refund";
        }

        /// <summary>
        /// Pre-production set, selected only by "gc2-preprod". Field for field it matches
        /// loadPelroFenProdUrls with only the host changed. That is what lets a flow tested here
        /// exercise the same routes it will use in production.
        /// </summary>
        protected void loadPelroFenPreprodUrls()
        {
            // The pre-production host differs from production only by its preprod- prefix. The
            // path segments below are the production ones.
            epsBankstatusUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/eps/bankstatus";
            epsTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            epsIssuerListUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/eps/issuer";
            giropayBankstatusUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/giropay/bankstatus";
            giropayIssuerListUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/giropay/issuer";
            giropayIDCheckUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            giropayTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            giropayTransactionWithGiropayIDUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            giropayCaptureUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/capture";
            giropayRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
            giropayCancelUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/void";
            idealIssuerListUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/ideal/issuer";
            idealPaymentUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            creditCardTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            creditCardGetPKNUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/creditcard/pkninfo";
            creditCardRecurringTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/payment";
            // Direct debit without a payment page uses transaction/payment, as in production.
            directDebitTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/payment";
            directDebitTransactionWithPaymentPageUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            paypalTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            toolsGetTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/status";
            epcCreateUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/girocode/createepc";
            epcGetUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/girocode/getepc";
            sofortUwTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            paydirektTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            paydirektCaptureUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/capture";
            paydirektRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
            paydirektCancelUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/void";
            idealPaymentRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
            directDebitCaptureUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/capture";
            directDebitRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
            directDebitCancelUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/void";
            creditCardCaptureUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/capture";
            creditCardRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
            // The card cancel field goes to the void route, matching every other cancel field.
            creditCardCancelUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/void";
            paymentPageProjectsUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/paypage/projects";
            paymentPageUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/paypage/init";
            blueCodeTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            maestroTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            maestroCaptureUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/capture";
            maestroRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
            // As in production, the giropay sender info sits under transaction/.
            giropaySenderInfoUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/senderinfo";
            epsSenderInfoUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/eps/senderinfo";
            idealSenderInfoUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/ideal/senderinfo";
            creditCardSenderInfoUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/creditcard/senderinfo";
            directDebitGetPKNUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/directdebit/pkninfo";
            directDebitSenderInfoUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/directdebit/senderinfo";
            paymentPageCaptureUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/capture";
            paymentPageRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
            paypalCaptureUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/capture";
            paypalRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
            blueCodeRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
			klarnaTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
			klarnaCaptureUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/capture";
			klarnaRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
			klarnaCancelUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/void";
            applePayTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            applePayCaptureUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/capture";
            applePayRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
            applePayCancelUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/void";
            googlePayTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            googlePayCaptureUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/capture";
            googlePayRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
            googlePayCancelUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/void";
            direktubwTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            weroTransactionUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/start";
            // Last pre-production assignment. The constructor calls loadSdkProperties right after
            // this loader returns.
            weroRefundUrl = "https://preprod-payment.pelrofen.example/pelrofen/v2/transaction/refund";
        }

        /// <summary>
        /// Writes only sdkVersion and touches no endpoint field. A later call to a URL loader
        /// leaves the version as this method set it.
        /// </summary>
        protected void loadSdkProperties()
        {
            // A literal fixed in the class, not read from assembly metadata or configuration, so
            // it changes only when this line is edited.
            sdkVersion = "2.5.13";
        }

        /// <summary>
        /// Getters do no null or environment checks. Each returns whatever the most recent loader
        /// assigned, so calling a loader after construction changes every later result.
        /// </summary>
        public string getEpsBankstatusUrl() {
            return epsBankstatusUrl;
        }

        /// <summary>
        /// For any loaded set, this returns the same start URL as getCreditCardTransactionUrl,
        /// getPaypalTransactionUrl and most other transaction getters.
        /// </summary>
        public string getEpsTransactionUrl() {
            return epsTransactionUrl;
        }

        /// <summary>
        /// The eps/issuer route, one of the few paths with a method segment.
        /// </summary>
        public string getEpsIssuerListUrl() {
            return epsIssuerListUrl;
        }

        /// <summary>
        /// The giropay/bankstatus route, specific to this method.
        /// </summary>
        public string getGiropayBankstatusUrl() {
            return giropayBankstatusUrl;
        }

        public string getGiropayIssuerListUrl() {
            return giropayIssuerListUrl;
        }

        /// <summary>
        /// Equal to getGiropayTransactionUrl and getGiropayTransactionWithGiropayIDUrl, because all
        /// three fields share the start route.
        /// </summary>
        public string getGiropayIDCheckUrl() {
            return giropayIDCheckUrl;
        }

        public string getGiropayTransactionUrl() {
            return giropayTransactionUrl;
        }

        public string getGiropayTransactionWithGiropayIDUrl() {
            return giropayTransactionWithGiropayIDUrl;
        }

        public string getGiropayCaptureUrl() {
            return giropayCaptureUrl;
        }

        public string getGiropayRefundUrl() {
            return giropayRefundUrl;
        }

        /// <summary>
        /// Returns the void route; all cancel getters in this class return the same string for a
        /// given set.
        /// </summary>
        public string getGiropayCancelUrl() {
            return giropayCancelUrl;
        }

        public string getIdealIssuerListUrl() {
            return idealIssuerListUrl;
        }

        /// <summary>
        /// The iDeal payment shares the generic start route rather than an ideal/ path.
        /// </summary>
        public string getIdealPaymentUrl() {
            return idealPaymentUrl;
        }

        public string getCreditCardTransactionUrl() {
            return creditCardTransactionUrl;
        }

        /// <summary>
        /// The creditcard/pkninfo route, distinct from the direct-debit pkninfo getter further
        /// down.
        /// </summary>
        public string getCreditCardGetPKNUrl() {
            return creditCardGetPKNUrl;
        }

        /// <summary>
        /// Returns transaction/payment, not start, unlike the one-off card transaction getter.
        /// </summary>
        public string getCreditCardRecurringTransactionUrl() {
            return creditCardRecurringTransactionUrl;
        }

        /// <summary>
        /// transaction/payment, the same route as the recurring card getter.
        /// </summary>
        public string getDirectDebitTransactionUrl() {
            return directDebitTransactionUrl;
        }

        /// <summary>
        /// Differs from getDirectDebitTransactionUrl only in the final segment, start instead of
        /// payment.
        /// </summary>
        public string getDirectDebitTransactionWithPaymentPageUrl() {
            return directDebitTransactionWithPaymentPageUrl;
        }

        public string getPaypalTransactionUrl() {
            return paypalTransactionUrl;
        }

        /// <summary>
        /// The only getter that returns the transaction/status route.
        /// </summary>
        public string getToolsGetTransactionUrl() {
            return toolsGetTransactionUrl;
        }

        /// <summary>
        /// The girocode/createepc route.
        /// </summary>
        public string getEpcCreateUrl()
        {
            return epcCreateUrl; 
        }

        /// <summary>
        /// The girocode/getepc route, next to the create route under girocode/.
        /// </summary>
        public string getEpcGetUrl()
        {
            return epcGetUrl;
        }

        /// <summary>
        /// Another start-route getter; its value equals the other transaction getters for the same
        /// set.
        /// </summary>
        public string getSofortUwTransactionUrl() {
            return sofortUwTransactionUrl;
        }

        public string getPaydirektTransactionUrl() {
            return paydirektTransactionUrl;
        }

        public string getPaydirektCaptureUrl() {
            return paydirektCaptureUrl;
        }

        public string getPaydirektRefundUrl() {
            return paydirektRefundUrl;
        }

        /// <summary>
        /// Returns the void route, like every cancel getter.
        /// </summary>
        public string getPaydirektCancelUrl() {
            return paydirektCancelUrl;
        }

        /// <summary>
        /// Every refund getter in this class returns the shared transaction/refund route for the
        /// loaded set.
        /// </summary>
        public string getIdealPaymentRefundUrl() {
            return idealPaymentRefundUrl;
        }

        public string getDirectDebitCaptureUrl() {
            return directDebitCaptureUrl;
        }

        public string getDirectDebitRefundUrl() {
            return directDebitRefundUrl;
        }

        /// <summary>
        /// The direct-debit cancel, again the void route.
        /// </summary>
        public string getDirectDebitCancelUrl() {
            return directDebitCancelUrl;
        }

        public string getCreditCardCaptureUrl() {
            return creditCardCaptureUrl;
        }

        public string getCreditCardRefundUrl() {
            return creditCardRefundUrl;
        }

        public string getCreditCardCancelUrl() {
            return creditCardCancelUrl;
        }

        /// <summary>
        /// The paypage/projects route.
        /// </summary>
        public string getPaymentPageProjectsUrl()
        {
            return paymentPageProjectsUrl;
        }

        /// <summary>
        /// The paypage/init route. The payment-page capture and refund getters below return the
        /// shared transaction routes instead.
        /// </summary>
        public string getPaymentPageUrl()
        {
            return paymentPageUrl;
        }

        /// <summary>
        /// A start route for blueCode; the only other blueCode getter is the refund one.
        /// </summary>
        public string getBlueCodeTransactionUrl()
        {
            return blueCodeTransactionUrl;
        }

        public string getMaestroTransactionUrl()
        {
            return maestroTransactionUrl;
        }

        /// <summary>
        /// Maestro has transaction, capture and refund getters, but no cancel getter.
        /// </summary>
        public string getMaestroCaptureUrl()
        {
            return maestroCaptureUrl;
        }

        public string getMaestroRefundUrl()
        {
            return maestroRefundUrl;
        }

        /// <summary>
        /// Returns a transaction/senderinfo path, while the four sender-info getters after it
        /// return paths under their own method segment.
        /// </summary>
        public string getGiropaySenderInfoUrl()
        {
            return giropaySenderInfoUrl;
        }

        public string getEpsSenderInfoUrl()
        {
            return epsSenderInfoUrl;
        }

        public string getIdealSenderInfoUrl()
        {
            return idealSenderInfoUrl;
        }

        public string getCreditCardSenderInfoUrl()
        {
            return creditCardSenderInfoUrl;
        }

        /// <summary>
        /// The directdebit/pkninfo route.
        /// </summary>
        public string getDirectDebitGetPKNUrl()
        {
            return directDebitGetPKNUrl;
        }

        public string getDirectDebitSenderInfoUrl()
        {
            return directDebitSenderInfoUrl;
        }

        /// <summary>
        /// The shared capture route, equal to every other capture getter for the set.
        /// </summary>
        public string getPaymentPageCaptureUrl()
        {
            return paymentPageCaptureUrl;
        }

        public string getPaymentPageRefundUrl()
        {
            return paymentPageRefundUrl;
        }

        public string getPaypalCaptureUrl()
        {
            return paypalCaptureUrl;
        }

        public string getPaypalRefundUrl()
        {
            return paypalRefundUrl;
        }

        /// <summary>
        /// The shared refund route for blueCode.
        /// </summary>
        public string getBlueCodeRefundUrl()
        {
            return blueCodeRefundUrl;
        }

		/// <summary>
		/// A start route; the Klarna getters cover start, capture, refund and cancel.
		/// </summary>
		public string getKlarnaTransactionUrl()
		{
			return klarnaTransactionUrl;
		}

		public string getKlarnaCaptureUrl()
		{
			return klarnaCaptureUrl;
		}

		public string getKlarnaRefundUrl()
		{
			return klarnaRefundUrl;
		}

		/// <summary>
		/// The Klarna cancel also resolves to the void route.
		/// </summary>
		public string getKlarnaCancelUrl()
		{
			return klarnaCancelUrl;
		}

        /// <summary>
        /// The wallet getters follow the same four-route pattern as the Klarna group.
        /// </summary>
        public string getApplePayTransactionUrl()
        {
            return applePayTransactionUrl;
        }

        public string getApplePayCaptureUrl()
        {
            return applePayCaptureUrl;
        }

        public string getApplePayRefundUrl()
        {
            return applePayRefundUrl;
        }

        /// <summary>
        /// Returns the void route, like the other cancel getters.
        /// </summary>
        public string getApplePayCancelUrl()
        {
            return applePayCancelUrl;
        }

        /// <summary>
        /// The same start URL as the Apple Pay transaction getter for a given set.
        /// </summary>
        public string getGooglePayTransactionUrl()
        {
            return googlePayTransactionUrl;
        }

        public string getGooglePayCaptureUrl()
        {
            return googlePayCaptureUrl;
        }

        public string getGooglePayRefundUrl()
        {
            return googlePayRefundUrl;
        }

        /// <summary>
        /// The void route once more.
        /// </summary>
        public string getGooglePayCancelUrl()
        {
            return googlePayCancelUrl;
        }

        /// <summary>
        /// The only direktubw getter.
        /// </summary>
        public string getDirektubwTransactionUrl()
        {
            return direktubwTransactionUrl;
        }

        /// <summary>
        /// Returns the shared start route.
        /// </summary>
        public string getWeroTransactionUrl()
        {
            return weroTransactionUrl;
        }

        /// <summary>
        /// The shared refund route; wero has no capture or cancel getter.
        /// </summary>
        public string getWeroRefundUrl()
        {
            return weroRefundUrl;
        }

        /// <summary>
        /// Returns the literal assigned by loadSdkProperties during construction. No URL loader
        /// changes it.
        /// </summary>
        public string getSdkVersion() {
            return sdkVersion;
        }
    }
}
