/*
 * Tests the credit card and direct debit requests against the gateway. Card and debit transactions
 * are started first, and their references then drive PKN lookups, sender info, capture, refund and
 * cancel within the same test. Expected values follow GatewayServer's rules: "pkn-" or "Holder of
 * " plus the reference, fixed masked card data, and resultPayment 4000. Generated ids end in a
 * counter shared by all requests, so only their prefixes are asserted.
 */
using ObdeRix.PelroFen.Response;
using Xunit;

namespace ObdeRix.PelroFen.Tests
{
    /// <summary>Credit card and direct debit.</summary>
    public class CardAndDebitTests : GatewayTest
    {
        public CardAndDebitTests(GatewayFixture gateway) : base(gateway)
        {
        }

        /// <summary>
        /// Starts an AUTH card transaction in EUR for the given merchant id and amount and checks
        /// that it started. The returned reference is the parent for the later calls in the same
        /// test.
        /// </summary>
        private string startCard(string merchantTxId, int amount)
        {
            CreditCardTransactionResponse started = at(project.createCreditCardTransactionRequest(merchantTxId, amount, "EUR",
                "Order cc", "AUTH", "de", 0, null, 0, "https://shop.example/back", "https://shop.example/notify", null, null,
                null, null, null, null), urls.getCreditCardTransactionUrl()).execute();
            assertStarted(started.Reference, started.Redirect, merchantTxId);
            return started.Reference;
        }

        [Fact]
        public void creditCardTransactionPknAndSenderInfo()
        {
            string parent = startCard("cc-1", 4990);
            // AUTH, passed as the transaction type, is expected as the posted type field.
            Assert.Equal("AUTH", received("type"));

            CreditCardGetPKNResponse pkn = at(project.createCreditCardGetPKNRequest(parent), urls.getCreditCardGetPKNUrl()).execute();
            Assert.Equal("pkn-" + parent, pkn.Pkn);
            // The masked card number is the same for every reference in GatewayServer; only the
            // PKN depends on the reference.
            Assert.Equal("411111******1111", pkn.Cardnumber);

            CreditCardSenderInfoResponse sender = at(project.createCreditCardSenderInfoRequest(parent), urls.getCreditCardSenderInfoUrl()).execute();
            Assert.Equal("Holder of " + parent, sender.Accountholder);
            Assert.Equal("VISA", sender.Brand);
        }

        [Fact]
        public void creditCardRecurringTransaction()
        {
            CreditCardRecurringTransactionResponse recurring = at(project.createCreditCardRecurringTransactionRequest("cc-rec", 1990,
                "EUR", "Subscription", "SALE", "pkn-ref-1", 1, null, null), urls.getCreditCardRecurringTransactionUrl()).execute();
            // The recurring payment answers without a redirect. Its reference and backend id are
            // ref-N and backend-N, where N counts every id the gateway has issued so far, so only
            // the prefixes can be checked.
            Assert.StartsWith("ref-", recurring.Reference);
            Assert.StartsWith("backend-", recurring.BackendTxId);
            Assert.Equal(4000, recurring.ResultPayment);
            // "pkn-ref-1" is a literal, not a PKN looked up earlier; the test only checks that it
            // is posted as the pkn field.
            Assert.Equal("pkn-ref-1", received("pkn"));
        }

        [Fact]
        public void creditCardCaptureRefundCancel()
        {
            string parent = startCard("cc-2", 4990);

            CreditCardCaptureResponse capture = at(project.createCreditCardCaptureRequest("cc-2", 4000, "EUR", "Capture", parent,
                null), urls.getCreditCardCaptureUrl()).execute();
            // The capture of 4000 is below the parent's 4990. assertFollowUp is given the parent
            // reference and the amount that was sent.
            assertFollowUp(capture, parent, 4000);
            Assert.Equal("cc-2", capture.MerchantTxId);

            CreditCardRefundResponse refund = at(project.createCreditCardRefundRequest("cc-2", 1000, "EUR", "Refund", parent, null),
                urls.getCreditCardRefundUrl()).execute();
            assertFollowUp(refund, parent, 1000);

            CreditCardCancelResponse cancel = at(project.createCreditCardCancelRequest("cc-2", parent), urls.getCreditCardCancelUrl()).execute();
            // The cancel request takes no amount, so 4990 is the parent's start amount. The 4000
            // capture and 1000 refund before it leave that amount unchanged.
            assertFollowUp(cancel, parent, 4990);
            Assert.Equal(parent, cancel.ReferenceParent);
        }

        [Fact]
        public void directDebitTransactionPknAndSenderInfo()
        {
            DirectDebitTransactionResponse payment = at(project.createDirectDebitTransactionRequest("dd-1", 3000, "EUR", "Order dd",
                "SALE", "12345678", "1234567890", null, "Max Muster", "M-1", "2026-12-01", "Shop", 1, null, null, null),
                urls.getDirectDebitTransactionUrl()).execute();
            Assert.StartsWith("ref-", payment.Reference);
            Assert.StartsWith("backend-", payment.BackendTxId);
            // M-1 was supplied, so it is echoed back. Without a mandate reference, GatewayServer
            // would make up mandate-N for a payment.
            Assert.Equal("M-1", payment.MandateReference);
            Assert.Equal(4000, payment.ResultPayment);

            DirectDebitGetPKNResponse pkn = at(project.createDirectDebitGetPKNRequest(payment.Reference), urls.getDirectDebitGetPKNUrl()).execute();
            Assert.Equal("pkn-" + payment.Reference, pkn.Pkn);
            // Both the PKN and the holder are built from the payment reference, so they can only
            // be checked after the payment has returned.
            Assert.Equal("Holder of " + payment.Reference, pkn.Holder);

            DirectDebitSenderInfoResponse sender = at(project.createDirectDebitSenderInfoRequest(payment.Reference),
                urls.getDirectDebitSenderInfoUrl()).execute();
            Assert.Equal("Holder of " + payment.Reference, sender.Accountholder);
        }

        [Fact]
        public void directDebitWithPaymentPageCaptureRefundCancel()
        {
            DirectDebitTransactionWithPaymentPageResponse page = at(project.createDirectDebitTransactionWithPaymentPageRequest("dd-2",
                3000, "EUR", "Order dd", "AUTH", "de", 0, "M-2", null, null, 0, null, "https://shop.example/back",
                "https://shop.example/notify", null), urls.getDirectDebitTransactionWithPaymentPageUrl()).execute();
            assertStarted(page.Reference, page.Redirect, "dd-2");
            // The payment-page start returns a redirect, like other starts, and still echoes the
            // given mandate reference M-2.
            Assert.Equal("M-2", page.MandateReference);

            DirectDebitCaptureResponse capture = at(project.createDirectDebitCaptureRequest("dd-2", 3000, "EUR", "Capture",
                page.Reference, null), urls.getDirectDebitCaptureUrl()).execute();
            assertFollowUp(capture, page.Reference, 3000);

            DirectDebitRefundResponse refund = at(project.createDirectDebitRefundRequest("dd-2", 700, "EUR", "Refund",
                page.Reference, null), urls.getDirectDebitRefundUrl()).execute();
            assertFollowUp(refund, page.Reference, 700);

            DirectDebitCancelResponse cancel = at(project.createDirectDebitCancelRequest("dd-2", page.Reference),
                urls.getDirectDebitCancelUrl()).execute();
            // The cancel request takes no amount, so the expected 3000 is the stored start amount,
            // not the amount left after the 700 refund.
            assertFollowUp(cancel, page.Reference, 3000);
            // dd-2 is the merchant id sent with the cancel request itself; GatewayServer prefers
            // it over the stored parent's.
            Assert.Equal("dd-2", cancel.MerchantTxId);
        }
    }
}
