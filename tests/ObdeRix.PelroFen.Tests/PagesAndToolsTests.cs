/*
 * Sends the payment page, transaction lookup and EPC girocode requests to the local server and
 * checks both the parsed responses and the fields the server received. Each request comes from a
 * factory on the test's Project and is pointed with at() at the server's copy of the matching
 * gateway path before execute(). Later steps reuse references returned by earlier ones, so the
 * calls in each test must stay in order.
 */
using System;
using System.Text;
using ObdeRix.PelroFen.Response;
using Xunit;

namespace ObdeRix.PelroFen.Tests
{
    /// <summary>Payment page, tools and EPC girocode.</summary>
    public class PagesAndToolsTests : GatewayTest
    {
        public PagesAndToolsTests(GatewayFixture gateway) : base(gateway)
        {
        }

        [Fact]
        public void paymentPageProjectsPageCaptureRefund()
        {
            PaymentPageProjectsResponse projects = at(project.createPaymentPageProjectsRequest(), urls.getPaymentPageProjectsUrl()).execute();
            // The server lists the one project it was configured with and names it from its id.
            Assert.Equal(GatewayFixture.PROJECT_ID.ToString(), projects.Projects[0].Id);
            Assert.Equal("Project " + GatewayFixture.PROJECT_ID, projects.Projects[0].Name);

            PaymentPageResponse page = at(project.createPaymentPageRequest("pg-1", 2200, "EUR", "Order pg", "Shop order", 1, null,
                null, null, "AUTH", "de", null, null, null, null, null, null, null, null, null, null, 1, null, null,
                null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                "https://shop.example/ok", "https://shop.example/back", "https://shop.example/fail", "https://shop.example/notify",
                null, null, null, null, null, null, null, null, null, null, null, 1), urls.getPaymentPageUrl()).execute();
            // The server builds Url from the new reference and sends Qrcode as the Base64 of that
            // URL's UTF-8 bytes.
            Assert.StartsWith("page-", page.Reference);
            Assert.EndsWith("/paypage/" + page.Reference, page.Url);
            Assert.Equal(page.Url, Encoding.UTF8.GetString(Convert.FromBase64String(page.Qrcode)));
            Assert.Equal("Shop order", received("description"));

            // Capture and refund both name the page's reference as parent and carry the merchant's
            // txreference, and the refund takes only 200 of the 2200.
            PaymentPageCaptureResponse capture = at(project.createPaymentPageCaptureRequest("pg-1", 2200, "EUR", page.Reference,
                "Capture", "tx-pg"), urls.getPaymentPageCaptureUrl()).execute();
            assertFollowUp(capture, page.Reference, 2200);
            Assert.Equal("tx-pg", received("txreference"));

            PaymentPageRefundResponse refund = at(project.createPaymentPageRefundRequest("pg-1", 200, "EUR", page.Reference, "Refund",
                "tx-pg"), urls.getPaymentPageRefundUrl()).execute();
            assertFollowUp(refund, page.Reference, 200);
            Assert.Equal(page.Reference, refund.ReferenceParent);
        }

        [Fact]
        public void toolsGetTransactionReadsTheStoredTransaction()
        {
            string reference = at(project.createEpsTransactionRequest("tl-1", 1337, "EUR", "Order tl", "BKAUATWW",
                "https://shop.example/back", "https://shop.example/notify", null), urls.getEpsTransactionUrl()).execute().Reference;

            // The lookup returns what the server stored for the EPS transaction started above: the
            // same reference, amount and currency, fixed result codes, and a holder name built
            // from the reference.
            ToolsGetTransactionResponse status = at(project.createToolsGetTransactionRequest(reference), urls.getToolsGetTransactionUrl()).execute();
            Assert.Equal(reference, status.Reference);
            Assert.Equal(1337, status.Amount);
            Assert.Equal("EUR", status.Currency);
            Assert.Equal(4000, status.ResultPayment);
            Assert.Equal(4020, status.ResultAVS);
            Assert.Equal("Holder of " + reference, status.ObvName);
        }

        [Fact]
        public void epcCreateThenGet()
        {
            EpcCreateResponse created = at(project.createEpcCreateRequest(1999, "EUR", "Invoice 7", "RF18", "GDDS", "Thanks", "Shop",
                "DE02120300000000202051", "BYLADEM1001", "png", 300), urls.getEpcCreateUrl()).execute();
            Assert.StartsWith("girocode-", created.GirocodeReference);
            // Image decodes to text in which receiver name, IBAN, and currency followed by amount
            // sit on consecutive lines, so 1999 in EUR appears as EUR1999.
            Assert.Contains("Shop\nDE02120300000000202051\nEUR1999", Encoding.UTF8.GetString(Convert.FromBase64String(created.Image)));

            // Fetching by the new girocode reference must return the stored fields and an
            // identical image.
            EpcGetResponse epc = at(project.createEpcGetRequest(created.GirocodeReference, "png", 300), urls.getEpcGetUrl()).execute();
            Assert.Equal(1999, epc.Amount);
            Assert.Equal("Invoice 7", epc.Purposetext);
            Assert.Equal("DE02120300000000202051", epc.ReceiverIban);
            Assert.Equal(created.GirocodeReference, epc.GirocodeReference);
            Assert.Equal(created.Image, epc.Image);
        }
    }
}
