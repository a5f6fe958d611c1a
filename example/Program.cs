// A caller of the library: runs a few requests against the stand-in gateway on localhost.
// Usage: dotnet run --project example -- PORT
using System;
using ObdeRix.PelroFen;
using ObdeRix.PelroFen.Request;
using ObdeRix.PelroFen.Response;

namespace Example
{
    /// <summary>
    /// Passed to the Merchant below as its Logger; log writes whatever text it is given to the
    /// console as one line, adding nothing of its own.
    /// </summary>
    public class ConsoleLogger : Logger
    {
        public void log(string msg)
        {
            Console.WriteLine(msg);
        }
    }

    public static class Program
    {
        /// <summary>
        /// Base address of the local gateway. Main sets it from its first argument before at is
        /// called for the first time; until then it is null and at would return only the path.
        /// </summary>
        private static string gateway;

        private static string at(string url)
        {
            return gateway + new Uri(url).AbsolutePath;
        }

        public static void Main(string[] args)
        {
            // args[0] is the port number, taken as text without parsing. With no argument this
            // line throws IndexOutOfRangeException before any request is made.
            gateway = "http://localhost:" + args[0];
            Merchant merchant = new Merchant(1, new ConsoleLogger());
            PelroFenUrlProvider urls = merchant.getPelroFenUrlProvider();
            // GatewayServer looks up the password for the posted projectId and checks the request
            // hash with it. So the gateway must be started with 2=secret for these requests to
            // succeed.
            Project project = merchant.createProject(2, "secret");

            GiropayBankstatusRequest bankstatusRequest = project.createGiropayBankstatusRequest("TESTDETT421");
            // Every request below is pointed, in the same way, at at() of the provider's URL for
            // that operation, so each one reaches the matching path on the local gateway.
            bankstatusRequest.setOtherUrl(at(urls.getGiropayBankstatusUrl()));
            GiropayBankstatusResponse bankstatus = (GiropayBankstatusResponse)bankstatusRequest.execute();
            Console.WriteLine("bank status: bic " + bankstatus.Bic + ", bankcode " + bankstatus.Bankcode + ", name " +
                bankstatus.Bankname + ", giropay " + bankstatus.Giropay + ", giropay-ID " + bankstatus.Giropayid);

            GiropayTransactionRequest giropayRequest = project.createGiropayTransactionRequest("GM-1", "order-1", 1250, "EUR",
                "Order 1", null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                "https://shop.example/back", "https://shop.example/notify", null);
            giropayRequest.setOtherUrl(at(urls.getGiropayTransactionUrl()));
            GiropayTransactionResponse giropay = (GiropayTransactionResponse)giropayRequest.execute();
            Console.WriteLine("giropay transaction: reference " + giropay.Reference + ", redirect " + giropay.Redirect);

            CreditCardTransactionRequest cardRequest = project.createCreditCardTransactionRequest("order-2", 4990, "EUR",
                "Order 2", "AUTH", "de", 0, null, 0, "https://shop.example/back", "https://shop.example/notify",
                null, null, null, null, null, null);
            cardRequest.setOtherUrl(at(urls.getCreditCardTransactionUrl()));
            CreditCardTransactionResponse card = (CreditCardTransactionResponse)cardRequest.execute();
            Console.WriteLine("credit card transaction: reference " + card.Reference + ", redirect " + card.Redirect);

            // The capture names the card transaction through card.Reference, so it can only be
            // built after that transaction's execute has returned.
            CreditCardCaptureRequest captureRequest = project.createCreditCardCaptureRequest("order-2", 4990, "EUR",
                "Order 2", card.Reference, null);
            captureRequest.setOtherUrl(at(urls.getCreditCardCaptureUrl()));
            CreditCardCaptureResponse capture = (CreditCardCaptureResponse)captureRequest.execute();
            Console.WriteLine("capture: reference " + capture.Reference + ", merchantTxId " + capture.MerchantTxId +
                ", backendTxId " + capture.BackendTxId + ", amount " + capture.Amount + " " + capture.Currency +
                ", resultPayment " + capture.ResultPayment);

            try
            {
                // Same project id with another password: the hash no longer matches, so the
                // request is expected to fail and surface as PelroFenProtocolException. Only that
                // exception type is caught here; any other exception still ends Main.
                GiropayBankstatusRequest wrongRequest = merchant.createProject(2, "wrong").createGiropayBankstatusRequest("TESTDETT421");
                wrongRequest.setOtherUrl(at(urls.getGiropayBankstatusUrl()));
                wrongRequest.execute();
            }
            catch (PelroFenProtocolException e)
            {
                // Rc and Message come from the error the gateway reported. Against GatewayServer
                // that is rc 5002 with the message "hash invalid".
                Console.WriteLine("wrong password: PelroFenProtocolException rc " + e.Rc + ", " + e.Message);
            }
        }
    }
}
