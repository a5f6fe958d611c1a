using System;
using System.Web;


namespace ObdeRix.PelroFen
{
    /// <summary>
    /// Holds one absolute endpoint address per payment operation. Many operations share the same
    /// address, so which operation runs is decided by the request sent there, not by the address
    /// alone.
    /// </summary>
    public class PelroFenUrlProvider
    {
        protected String epsBankstatusUrl;
        protected String epsTransactionUrl;
        protected String epsIssuerListUrl;
        protected String giropayBankstatusUrl;
        protected String giropayIDCheckUrl;
        protected String giropayTransactionUrl;
        protected String giropayTransactionWithGiropayIDUrl;
        protected String giropayIssuerListUrl;
        protected String idealIssuerListUrl;
        protected String idealPaymentUrl;
        protected String creditCardTransactionUrl;
        protected String creditCardGetPKNUrl;
        protected String creditCardRecurringTransactionUrl;
        protected String directDebitTransactionUrl;
        protected String directDebitTransactionWithPaymentPageUrl;
        protected String paypalTransactionUrl;
        protected String toolsGetTransactionUrl;
        protected String epcCreateUrl;
        protected String epcGetUrl;
        protected String sofortUwTransactionUrl;
        protected String paydirektTransactionUrl;
        protected String paydirektCaptureUrl;
        protected String paydirektRefundUrl;
        protected String paydirektCancelUrl;
        protected String idealPaymentRefundUrl;
        protected String directDebitCaptureUrl;
        protected String directDebitRefundUrl;
        protected String directDebitCancelUrl;
        protected String creditCardCaptureUrl;
        protected String creditCardRefundUrl;
        protected String creditCardCancelUrl;
        protected String paymentPageProjectsUrl;
        protected String paymentPageUrl;
        protected String blueCodeTransactionUrl;
        protected String maestroTransactionUrl;
        protected String maestroCaptureUrl;
        protected String maestroRefundUrl;
        protected String giropaySenderInfoUrl;
        protected String epsSenderInfoUrl;
        protected String idealSenderInfoUrl;
        protected String creditCardSenderInfoUrl;
        protected String directDebitGetPKNUrl;
        protected String directDebitSenderInfoUrl;
        protected String paymentPageCaptureUrl;
        protected String paymentPageRefundUrl;
        protected String paypalCaptureUrl;
        protected String paypalRefundUrl;
        protected String blueCodeRefundUrl;

        /// <summary>
        /// Every field is filled here, so no getter returns null on a freshly built provider.
        /// </summary>
        public PelroFenUrlProvider() 
        {
            loadPelroFenUrls();
        }

        /// <summary>
        /// Protected so a subclass can call it again or reassign fields afterwards. Every address
        /// is fixed at construction and points at the same host and API version.
        /// </summary>
        protected void loadPelroFenUrls()
        {            
            epsBankstatusUrl = "https://payment.obderix.de/pelrofen/api/v2/eps/bankstatus";
            // The eps start call uses the shared transaction/start endpoint, like the giropay,
            // iDEAL, credit card, PayPal, Sofort, paydirekt, Bluecode and Maestro starts. Changing
            // one of these changes only that method's address.
            epsTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";
            epsIssuerListUrl = "https://payment.obderix.de/pelrofen/api/v2/eps/issuer";

            giropayBankstatusUrl = "https://payment.obderix.de/pelrofen/api/v2/giropay/bankstatus";
            giropayIssuerListUrl = "https://payment.obderix.de/pelrofen/api/v2/giropay/issuer";
            // The ID check, the plain giropay payment and the giropay-with-ID payment all post to
            // the same start endpoint.
            giropayIDCheckUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";
            giropayTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";
            giropayTransactionWithGiropayIDUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";

            idealIssuerListUrl = "https://payment.obderix.de/pelrofen/api/v2/ideal/issuer";
            idealPaymentUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";

            creditCardTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";
            creditCardGetPKNUrl = "https://payment.obderix.de/pelrofen/api/v2/creditcard/pkninfo";
            // Recurring card payments go to transaction/payment rather than transaction/start. The
            // request is sent without a redirect step, which matches the recurring response
            // carrying no redirect address.
            creditCardRecurringTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/payment";

            // Plain direct debit also uses transaction/payment. The payment-page variant below
            // uses transaction/start instead.
            directDebitTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/payment";
            directDebitTransactionWithPaymentPageUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";            

            paypalTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";

            // Status lookup for an existing transaction, shared across all payment methods.
            toolsGetTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/status";

            epcCreateUrl = "https://payment.obderix.de/pelrofen/api/v2/girocode/createepc";
            epcGetUrl = "https://payment.obderix.de/pelrofen/api/v2/girocode/getepc";

            sofortUwTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";

            paydirektTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";
            // Capture, refund and void are generic transaction endpoints. The per-method fields
            // below only repeat the same three addresses.
            paydirektCaptureUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/capture";
            paydirektRefundUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/refund";
            // Cancel maps to the void endpoint, not to a separate cancel path.
            paydirektCancelUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/void";

            idealPaymentRefundUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/refund";

            directDebitCaptureUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/capture";
            directDebitRefundUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/refund";
            directDebitCancelUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/void";

            creditCardCaptureUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/capture";
            creditCardRefundUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/refund";
            creditCardCancelUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/void";

            // Payment page calls use their own paypage path, while its capture and refund further
            // down reuse the generic transaction endpoints.
            paymentPageProjectsUrl = "https://payment.obderix.de/pelrofen/api/v2/paypage/projects";
            paymentPageUrl = "https://payment.obderix.de/pelrofen/api/v2/paypage/init";

            blueCodeTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";

            maestroTransactionUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/start";
            maestroCaptureUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/capture";
            maestroRefundUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/refund";

            // giropay sender info uses the generic transaction path. eps, iDEAL, credit card and
            // direct debit sender info use method-specific paths.
            giropaySenderInfoUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/senderinfo";
            epsSenderInfoUrl = "https://payment.obderix.de/pelrofen/api/v2/eps/senderinfo";
            idealSenderInfoUrl = "https://payment.obderix.de/pelrofen/api/v2/ideal/senderinfo";
            creditCardSenderInfoUrl = "https://payment.obderix.de/pelrofen/api/v2/creditcard/senderinfo";
            directDebitGetPKNUrl = "https://payment.obderix.de/pelrofen/api/v2/directdebit/pkninfo";
            directDebitSenderInfoUrl = "https://payment.obderix.de/pelrofen/api/v2/directdebit/senderinfo";

            paymentPageCaptureUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/capture";
            paymentPageRefundUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/refund";

            paypalCaptureUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/capture";
            paypalRefundUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/refund";

            blueCodeRefundUrl = "https://payment.obderix.de/pelrofen/api/v2/transaction/refund";         
        }

        public String getEpsBankstatusUrl()
        {
            return epsBankstatusUrl;
        }

        public String getEpsTransactionUrl()
        {
            return epsTransactionUrl;
        }

        public String getEpsIssuerListUrl()
        {
            return epsIssuerListUrl;
        }

        public String getGiropayBankstatusUrl()
        {
            return giropayBankstatusUrl;
        }

        public String getGiropayIssuerListUrl()
        {
            return giropayIssuerListUrl;
        }

        public String getGiropayIDCheckUrl()
        {
            return giropayIDCheckUrl;
        }

        public String getGiropayTransactionUrl()
        {
            return giropayTransactionUrl;
        }

        public String getGiropayTransactionWithGiropayIDUrl()
        {
            return giropayTransactionWithGiropayIDUrl;
        }

        public String getIdealIssuerListUrl()
        {
            return idealIssuerListUrl;
        }

        public String getIdealPaymentUrl()
        {
            return idealPaymentUrl;
        }

        public String getCreditCardTransactionUrl()
        {
            return creditCardTransactionUrl;
        }

        public String getCreditCardGetPKNUrl()
        {
            return creditCardGetPKNUrl;
        }

        public String getCreditCardRecurringTransactionUrl()
        {
            return creditCardRecurringTransactionUrl;
        }

        public String getDirectDebitTransactionUrl()
        {
            return directDebitTransactionUrl;
        }

        public String getDirectDebitTransactionWithPaymentPageUrl()
        {
            return directDebitTransactionWithPaymentPageUrl;
        }

        public String getPaypalTransactionUrl()
        {
            return paypalTransactionUrl;
        }

        public String getToolsGetTransactionUrl()
        {
            return toolsGetTransactionUrl;
        }

        public String getEpcCreateUrl()
        {
            return epcCreateUrl;
        }

        public String getEpcGetUrl()
        {
            return epcGetUrl;
        }

        public String getSofortUwTransactionUrl()
        {
            return sofortUwTransactionUrl;
        }

        public String getPaydirektTransactionUrl()
        {
            return paydirektTransactionUrl;
        }

        public String getPaydirektCaptureUrl()
        {
            return paydirektCaptureUrl;
        }

        public String getPaydirektRefundUrl()
        {
            return paydirektRefundUrl;
        }

        public String getPaydirektCancelUrl()
        {
            return paydirektCancelUrl;
        }

        public String getIdealPaymentRefundUrl()
        {
            return idealPaymentRefundUrl;
        }

        public String getDirectDebitCaptureUrl()
        {
            return directDebitCaptureUrl;
        }

        public String getDirectDebitRefundUrl()
        {
            return directDebitRefundUrl;
        }

        public String getDirectDebitCancelUrl()
        {
            return directDebitCancelUrl;
        }

        public String getCreditCardCaptureUrl()
        {
            return creditCardCaptureUrl;
        }

        public String getCreditCardRefundUrl()
        {
            return creditCardRefundUrl;
        }

        public String getCreditCardCancelUrl()
        {
            return creditCardCancelUrl;
        }

        public String getPaymentPageProjectsUrl()
        {
            return paymentPageProjectsUrl;
        }

        public String getPaymentPageUrl()
        {
            return paymentPageUrl;
        }

        public String getBlueCodeTransactionUrl()
        {
            return blueCodeTransactionUrl;
        }

        public String getMaestroTransactionUrl()
        {
            return maestroTransactionUrl;
        }

        public String getMaestroCaptureUrl()
        {
            return maestroCaptureUrl;
        }

        public String getMaestroRefundUrl()
        {
            return maestroRefundUrl;
        }

        public String getGiropaySenderInfoUrl()
        {
            return giropaySenderInfoUrl;
        }

        public String getEpsSenderInfoUrl()
        {
            return epsSenderInfoUrl;
        }

        public String getIdealSenderInfoUrl()
        {
            return idealSenderInfoUrl;
        }

        public String getCreditCardSenderInfoUrl()
        {
            return creditCardSenderInfoUrl;
        }

        public String getDirectDebitGetPKNUrl()
        {
            return directDebitGetPKNUrl;
        }

        public String getDirectDebitSenderInfoUrl()
        {
            return directDebitSenderInfoUrl;
        }

        public String getPaymentPageCaptureUrl()
        {
            return paymentPageCaptureUrl;
        }

        public String getPaymentPageRefundUrl()
        {
            return paymentPageRefundUrl;
        }

        public String getPaypalCaptureUrl()
        {
            return paypalCaptureUrl;
        }

        public String getPaypalRefundUrl()
        {
            return paypalRefundUrl;
        }

        public String getBlueCodeRefundUrl()
        {
            return blueCodeRefundUrl;
        }
    }
}
