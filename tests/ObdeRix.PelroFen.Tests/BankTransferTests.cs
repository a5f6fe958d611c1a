/*
 * Tests the EPS, giropay and iDEAL requests against the gateway, one test per scheme area. Each
 * step builds a request from the shared project, hands it with the matching provider URL to at,
 * executes the result and asserts on the typed response. Later steps reuse the Reference of an
 * earlier response in the same test, so the steps within a test must keep their order. No test
 * uses a reference from another test. The expected names, amounts and issuer keys are what
 * GatewayServer derives from the posted fields.
 */
using ObdeRix.PelroFen.Request;
using ObdeRix.PelroFen.Response;
using Xunit;

namespace ObdeRix.PelroFen.Tests
{
    /// <summary>EPS, giropay and iDEAL.</summary>
    public class BankTransferTests : GatewayTest
    {
        public BankTransferTests(GatewayFixture gateway) : base(gateway)
        {
        }

        [Fact]
        public void epsBankstatusAndIssuerList()
        {
            // GatewayServer echoes the BIC and names the bank "Bank " plus the BIC, so the
            // expected values follow from the BIC that was sent.
            EpsBankstatusResponse status = at(project.createEpsBankstatusRequest("BKAUATWW"), urls.getEpsBankstatusUrl()).execute();
            Assert.Equal("BKAUATWW", status.Bic);
            Assert.Equal("Bank BKAUATWW", status.Bankname);
            Assert.Equal(1, status.Eps);

            EpsIssuerListResponse issuers = at(project.createEpsIssuerListRequest(), urls.getEpsIssuerListUrl()).execute();
            // Each issuer list has two entries, keyed BANK plus a country code plus AA or BB. EPS
            // uses AT, so BANKATAA maps to First Bank AT.
            Assert.Equal("First Bank AT", issuers.Issuer["BANKATAA"]);
        }

        [Fact]
        public void epsTransactionAndSenderInfo()
        {
            EpsTransactionResponse started = at(project.createEpsTransactionRequest("eps-1", 990, "EUR", "Order eps", "BKAUATWW",
                "https://shop.example/back", "https://shop.example/notify", "K-1"), urls.getEpsTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "eps-1");
            // K-1, the last argument of the EPS request, is expected as the posted kassenzeichen
            // field.
            Assert.Equal("K-1", received("kassenzeichen"));

            EpsSenderInfoResponse sender = at(project.createEpsSenderInfoRequest(started.Reference), urls.getEpsSenderInfoUrl()).execute();
            Assert.Equal("Holder of " + started.Reference, sender.Accountholder);
            // The sender BIC is the one GatewayServer stored when the transaction started,
            // BKAUATWW. For a reference it never stored, it would answer BANKDEFFXXX instead.
            Assert.Equal("BKAUATWW", sender.Bic);
        }

        [Fact]
        public void giropayBankstatusAndIssuerList()
        {
            GiropayBankstatusResponse status = at(project.createGiropayBankstatusRequest("TESTDETT421"), urls.getGiropayBankstatusUrl()).execute();
            Assert.Equal("TESTDETT421", status.Bic);
            Assert.Equal("Bank TESTDETT421", status.Bankname);
            Assert.Equal(1, status.Giropay);
            Assert.Equal(1, status.Giropayid);
            // GatewayServer folds the BIC characters as code*31+c modulo 90000000 and adds
            // 10000000. Any BIC, even an empty one, therefore lands in 10000000..99999999, so only
            // the range is checked, not an exact code.
            Assert.InRange(status.Bankcode.Value, 10000000, 99999999);

            GiropayIssuerListResponse issuers = at(project.createGiropayIssuerListRequest(), urls.getGiropayIssuerListUrl()).execute();
            // Giropay uses DE, so BANKDEBB maps to Second Bank DE.
            Assert.Equal("Second Bank DE", issuers.Issuer["BANKDEBB"]);
        }

        [Fact]
        public void giropayIdCheckAndTransactions()
        {
            GiropayIDCheckResponse check = at(project.createGiropayIDCheckRequest("gp-check", "TESTDETT421", null, "Age", null, null,
                null, null, "18", null, null, null, null, "https://shop.example/back", "https://shop.example/notify"),
                urls.getGiropayIDCheckUrl()).execute();
            assertStarted(check.Reference, check.Redirect, "gp-check");
            // Age, the fourth argument of the ID check, is expected as the posted info1Label
            // field.
            Assert.Equal("Age", received("info1Label"));

            GiropayTransactionWithGiropayIDResponse withId = at(project.createGiropayTransactionWithGiropayIDRequest("gp-id", 1500,
                "EUR", "Order gp", "TESTDETT421", null, null, null, null, null, null, null, null, null, null, null,
                "https://shop.example/back", "https://shop.example/notify"), urls.getGiropayTransactionWithGiropayIDUrl()).execute();
            assertStarted(withId.Reference, withId.Redirect, "gp-id");

            GiropayTransactionResponse started = at(project.createGiropayTransactionRequest("GM-7", "gp-1", 2500, "EUR", "Order gp",
                null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                "https://shop.example/back", "https://shop.example/notify", null), urls.getGiropayTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, "gp-1");
            // The first argument, GM-7, is expected as the posted giropayMerchantId field.
            Assert.Equal("GM-7", received("giropayMerchantId"));
        }

        [Fact]
        public void giropayCaptureRefundCancelAndSenderInfo()
        {
            // Parent transaction for the follow-ups below. Its giropay merchant id is null and its
            // amount is 2500.
            string parent = at(project.createGiropayTransactionRequest(null, "gp-2", 2500, "EUR", "Order gp", null, null, null,
                null, null, null, null, null, null, null, null, null, null, null, "https://shop.example/back",
                "https://shop.example/notify", null), urls.getGiropayTransactionUrl()).execute().Reference;

            GiropayCaptureResponse capture = at(new GiropayCaptureRequest(project, "gp-2", 2000, "EUR", "Capture", parent, null, true,
                null), urls.getGiropayCaptureUrl()).execute();
            // Each follow-up gets its own new reference. assertFollowUp is given the parent
            // reference and the amount that the request carried.
            assertFollowUp(capture, parent, 2000);
            Assert.Equal("gp-2", capture.MerchantTxId);

            GiropayRefundResponse refund = at(new GiropayRefundRequest(project, "gp-2", 500, "EUR", "Refund", parent, null),
                urls.getGiropayRefundUrl()).execute();
            assertFollowUp(refund, parent, 500);

            GiropayCancelResponse cancel = at(new GiropayCancelRequest(project, "gp-2", parent), urls.getGiropayCancelUrl()).execute();
            // The cancel request has no amount argument, so the expected 2500 is the amount stored
            // for the parent at start. The capture of 2000 and refund of 500 before it do not
            // reduce that stored amount.
            assertFollowUp(cancel, parent, 2500);
            Assert.Equal(parent, cancel.ReferenceParent);

            GiropaySenderInfoResponse sender = at(project.createGiropaySenderInfoRequest(parent), urls.getGiropaySenderInfoUrl()).execute();
            Assert.Equal("Holder of " + parent, sender.Accountholder);
        }

        [Fact]
        public void idealIssuerListPaymentRefundAndSenderInfo()
        {
            IdealIssuerListResponse issuers = at(project.createIdealIssuerListRequest(), urls.getIdealIssuerListUrl()).execute();
            // iDEAL uses NL, so BANKNLAA maps to First Bank NL; the same key is used as the issuer
            // of the payment below.
            Assert.Equal("First Bank NL", issuers.Issuer["BANKNLAA"]);

            IdealPaymentResponse payment = at(project.createIdealPaymentRequest("id-1", 1250, "EUR", "Order id", "BANKNLAA",
                "https://shop.example/back", "https://shop.example/notify", null), urls.getIdealPaymentUrl()).execute();
            assertStarted(payment.Reference, payment.Redirect, "id-1");
            // The issuer chosen from the list, BANKNLAA, is expected as the posted issuer field.
            Assert.Equal("BANKNLAA", received("issuer"));

            IdealPaymentRefundResponse refund = at(project.createIdealPaymentRefundRequest("id-1", 250, "EUR", payment.Reference),
                urls.getIdealPaymentRefundUrl()).execute();
            assertFollowUp(refund, payment.Reference, 250);
            // id-1 is the merchant id sent with the refund. GatewayServer prefers a posted
            // merchantTxId over the one stored for the parent.
            Assert.Equal("id-1", refund.MerchantTxId);

            IdealSenderInfoResponse sender = at(project.createIdealSenderInfoRequest(payment.Reference), urls.getIdealSenderInfoUrl()).execute();
            Assert.Equal("Holder of " + payment.Reference, sender.Accountholder);
        }
    }
}
