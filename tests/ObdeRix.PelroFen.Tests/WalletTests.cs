/*
 * Runs each wallet and redirect payment method through the local server: a transaction is started,
 * and then capture, refund and cancel are sent against its reference where the test uses them.
 * assertStarted checks the new reference, its redirect and the forwarded merchantTxId, and
 * assertFollowUp checks that each follow-up gets its own reference, names the start as parent and
 * reports the expected amount. The earlier methods use Project factory methods, while the later
 * ones build request objects directly with the Project as first argument. Every step depends on
 * the reference from the start, so the calls in each test must stay in order.
 */
using ObdeRix.PelroFen.Request;
using ObdeRix.PelroFen.Response;
using Xunit;

namespace ObdeRix.PelroFen.Tests
{
    /// <summary>PayPal, Sofort, paydirekt, BlueCode, Maestro, Klarna, Apple Pay, Google Pay, Direktubw and Wero.</summary>
    public class WalletTests : GatewayTest
    {
        /// <summary>
        /// Shared redirect and notify URLs passed to every start request.
        /// </summary>
        private const string BACK = "https://shop.example/back";
        private const string NOTIFY = "https://shop.example/notify";

        public WalletTests(GatewayFixture gateway) : base(gateway)
        {
        }

        [Fact]
        public void paypalTransactionCaptureRefund()
        {
            // The AUTH start is followed by a capture and a refund that each take the full 1800.
            PaypalTransactionResponse started = at(project.createPaypalTransactionRequest("pp-1", 1800, "EUR", "Order pp", "AUTH",
                BACK, NOTIFY, null), urls.getPaypalTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "pp-1");

            PaypalCaptureResponse capture = at(project.createPaypalCaptureRequest("pp-1", 1800, "EUR", started.Reference, "Capture",
                null), urls.getPaypalCaptureUrl()).execute();
            assertFollowUp(capture, started.Reference, 1800);
            // The capture response names the start transaction as parent and echoes its
            // merchantTxId.
            Assert.Equal(started.Reference, capture.ReferenceParent);
            Assert.Equal("pp-1", capture.MerchantTxId);

            PaypalRefundResponse refund = at(project.createPaypalRefundRequest("pp-1", 1800, "EUR", started.Reference, "Refund"),
                urls.getPaypalRefundUrl()).execute();
            assertFollowUp(refund, started.Reference, 1800);
            Assert.Equal("pp-1", refund.MerchantTxId);
        }

        [Fact]
        public void sofortTransaction()
        {
            SofortUwTransactionResponse started = at(project.createSofortUwTransactionRequest("so-1", 600, "EUR", "Order so",
                "TESTDETT421", BACK, NOTIFY), urls.getSofortUwTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "so-1");
            // The bank code is forwarded unchanged as the bic field.
            Assert.Equal("TESTDETT421", received("bic"));
        }

        [Fact]
        public void paydirektTransactionWithCartCaptureRefundCancel()
        {
            // A one-item cart, which is sent as a single cart field that must contain the item's
            // name.
            ShoppingCartItem[] cart = { project.createShoppingCartItem("Book", "4006381333931", 2, 1500) };
            PaydirektTransactionResponse started = at(project.createPaydirektTransactionRequest("pd-1", 3000, "EUR", "Order pd",
                "SALE", null, null, "PHYSICAL", null, null, "Max", "Muster", null, null, "Street", "1", "12345", "Town", "DE",
                null, null, 3000, "order-pd", cart, "invoice-pd", "max@shop.example", null, BACK, NOTIFY, null),
                urls.getPaydirektTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "pd-1");
            Assert.Contains("Book", received("cart"));

            // A partial flow on one start transaction: 2000 is captured and then 500 is refunded.
            PaydirektCaptureResponse capture = at(project.createPaydirektCaptureRequest("pd-1", 2000, "EUR", "Capture",
                started.Reference, null, false, null), urls.getPaydirektCaptureUrl()).execute();
            assertFollowUp(capture, started.Reference, 2000);

            PaydirektRefundResponse refund = at(project.createPaydirektRefundRequest("pd-1", 500, "EUR", "Refund", started.Reference,
                null), urls.getPaydirektRefundUrl()).execute();
            assertFollowUp(refund, started.Reference, 500);

            PaydirektCancelResponse cancel = at(project.createPaydirektCancelRequest("pd-1", started.Reference),
                urls.getPaydirektCancelUrl()).execute();
            // Cancel passes no amount, yet the response reports the started 3000, not what remains
            // after the capture and refund.
            assertFollowUp(cancel, started.Reference, 3000);
            Assert.Equal(started.Reference, cancel.ReferenceParent);
        }

        [Fact]
        public void blueCodeTransactionRefund()
        {
            BlueCodeTransactionResponse started = at(project.createBlueCodeTransactionRequest("bc-1", 1100, "EUR", "Order bc", BACK,
                NOTIFY, null), urls.getBlueCodeTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "bc-1");

            // A refund of 100 out of 1100 with no capture before it.
            BlueCodeRefundResponse refund = at(project.createBlueCodeRefundRequest("bc-1", 100, "EUR", started.Reference, "Refund"),
                urls.getBlueCodeRefundUrl()).execute();
            assertFollowUp(refund, started.Reference, 100);
            Assert.Equal("bc-1", refund.MerchantTxId);
        }

        [Fact]
        public void maestroTransactionCaptureRefund()
        {
            // The AUTH start is followed by a full capture of 2100 and a partial refund of 600.
            MaestroTransactionResponse started = at(project.createMaestroTransactionRequest("ma-1", 2100, "EUR", "Order ma", "AUTH",
                "de", 0, BACK, NOTIFY, null), urls.getMaestroTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "ma-1");

            MaestroCaptureResponse capture = at(project.createMaestroCaptureRequest("ma-1", 2100, "EUR", started.Reference, "Capture",
                null), urls.getMaestroCaptureUrl()).execute();
            assertFollowUp(capture, started.Reference, 2100);
            Assert.Equal("ma-1", capture.MerchantTxId);

            MaestroRefundResponse refund = at(project.createMaestroRefundRequest("ma-1", 600, "EUR", started.Reference, "Refund",
                null), urls.getMaestroRefundUrl()).execute();
            assertFollowUp(refund, started.Reference, 600);
            Assert.Equal("ma-1", refund.MerchantTxId);
        }

        [Fact]
        public void klarnaTransactionCaptureRefundCancel()
        {
            // From here on the requests are built directly, and the JSON string arguments are
            // empty objects and an empty array.
            KlarnaTransactionResponse started = at(new KlarnaTransactionRequest(project, "kl-1", 5000, "EUR", "Order kl", "AUTH",
                BACK, NOTIFY, "de_DE", "{}", "{}", "{}", "[]", null), urls.getKlarnaTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "kl-1");

            assertFollowUp(at(new KlarnaCaptureRequest(project, "kl-1", 5000, "EUR", "Capture", started.Reference, null, null, null),
                urls.getKlarnaCaptureUrl()).execute(), started.Reference, 5000);
            assertFollowUp(at(new KlarnaRefundRequest(project, "kl-1", 1000, "EUR", "Refund", started.Reference, null, null, null),
                urls.getKlarnaRefundUrl()).execute(), started.Reference, 1000);
            // Cancel carries only the merchantTxId and the parent reference, and the reported
            // amount is still the original 5000.
            KlarnaCancelResponse cancel = at(new KlarnaCancelRequest(project, "kl-1", null, null, null, started.Reference, null, null,
                null), urls.getKlarnaCancelUrl()).execute();
            assertFollowUp(cancel, started.Reference, 5000);
            Assert.Equal("kl-1", cancel.MerchantTxId);
        }

        [Fact]
        public void applePayTransactionCaptureRefundCancel()
        {
            ApplePayTransactionResponse started = at(new ApplePayTransactionRequest(project, "ap-1", 4200, "EUR", "Order ap", "AUTH",
                BACK, NOTIFY, "{}", "{}", "{}", "[]", null), urls.getApplePayTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "ap-1");

            // The full 4200 is captured and then 200 is refunded, and the cancel after them still
            // reports 4200.
            assertFollowUp(at(new ApplePayCaptureRequest(project, "ap-1", 4200, "EUR", "Capture", started.Reference, null, null,
                null), urls.getApplePayCaptureUrl()).execute(), started.Reference, 4200);
            assertFollowUp(at(new ApplePayRefundRequest(project, "ap-1", 200, "EUR", "Refund", started.Reference, null, null, null),
                urls.getApplePayRefundUrl()).execute(), started.Reference, 200);
            ApplePayCancelResponse cancel = at(new ApplePayCancelRequest(project, "ap-1", null, null, null, started.Reference, null,
                null, null), urls.getApplePayCancelUrl()).execute();
            assertFollowUp(cancel, started.Reference, 4200);
            Assert.Equal(started.Reference, cancel.ReferenceParent);
        }

        [Fact]
        public void googlePayTransactionCaptureRefundCancel()
        {
            GooglePayTransactionResponse started = at(new GooglePayTransactionRequest(project, "gg-1", 3300, "EUR", "Order gg", "AUTH",
                BACK, NOTIFY, "{}", "{}", "{}", "[]", null), urls.getGooglePayTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "gg-1");

            // As above, 3300 is captured and 300 refunded, and the cancel reports 3300 and echoes
            // gg-1.
            assertFollowUp(at(new GooglePayCaptureRequest(project, "gg-1", 3300, "EUR", "Capture", started.Reference, null, null,
                null), urls.getGooglePayCaptureUrl()).execute(), started.Reference, 3300);
            assertFollowUp(at(new GooglePayRefundRequest(project, "gg-1", 300, "EUR", "Refund", started.Reference, null, null, null),
                urls.getGooglePayRefundUrl()).execute(), started.Reference, 300);
            GooglePayCancelResponse cancel = at(new GooglePayCancelRequest(project, "gg-1", null, null, null, started.Reference, null,
                null, null), urls.getGooglePayCancelUrl()).execute();
            assertFollowUp(cancel, started.Reference, 3300);
            Assert.Equal("gg-1", cancel.MerchantTxId);
        }

        [Fact]
        public void direktubwTransaction()
        {
            // A SALE start with no follow-up, so only the started transaction is checked.
            DirektubwTransactionResponse started = at(new DirektubwTransactionRequest(project, "du-1", 700, "EUR", "Order du", "SALE",
                BACK, NOTIFY, null), urls.getDirektubwTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "du-1");
        }

        [Fact]
        public void weroTransactionRefund()
        {
            WeroTransactionResponse started = at(new WeroTransactionRequest(project, "we-1", 800, "EUR", "Order we", "SALE", BACK,
                NOTIFY, null), urls.getWeroTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "we-1");

            // A refund of the full 800 straight after a SALE start, naming that start as parent.
            WeroRefundResponse refund = at(new WeroRefundRequest(project, "we-1", 800, "EUR", "Refund", started.Reference, null),
                urls.getWeroRefundUrl()).execute();
            assertFollowUp(refund, started.Reference, 800);
            Assert.Equal("we-1", refund.MerchantTxId);
        }
    }
}
