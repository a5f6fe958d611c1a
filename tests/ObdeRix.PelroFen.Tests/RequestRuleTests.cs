/*
 * Checks the rules shared by all requests rather than one payment method: how the body is ordered
 * and signed, how replies without a valid hash header are refused, how mandatory arguments are
 * checked before anything is sent, which host the URL provider picks, and what the logger
 * receives. Most tests use the local GatewayServer, while replyOnce serves one canned reply with a
 * chosen hash header so the client's reply check can be tested on its own. hmac reproduces the
 * signature as HMAC-MD5 keyed with the UTF-8 password and written as hex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using ObdeRix.PelroFen.Request;
using Xunit;

namespace ObdeRix.PelroFen.Tests
{
    /// <summary>The signing, reply checks, argument checks, URLs and logging that every request rests on.</summary>
    public class RequestRuleTests : GatewayTest
    {
        public RequestRuleTests(GatewayFixture gateway) : base(gateway)
        {
        }

        private static string hmac(string input, string password)
        {
            using (HMACMD5 md5 = new HMACMD5(Encoding.UTF8.GetBytes(password)))
            {
                // Convert.ToHexString gives uppercase hex, and one test below lowercases it to
                // show that case does not matter to the client.
                return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(input)));
            }
        }

        /// <summary>Serves one request on a free port with the given reply body and hash header.</summary>
        private static string replyOnce(string body, string hash)
        {
            HttpListener listener = null;
            int port = 0;
            // Random ports are tried until a listener starts, and after the 20th failed attempt
            // the HttpListenerException is no longer caught, so the call fails.
            for (int attempt = 0; listener == null; attempt++)
            {
                port = new Random().Next(20000, 60000);
                listener = new HttpListener();
                listener.Prefixes.Add("http://localhost:" + port + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (attempt < 20)
                {
                    listener = null;
                }
            }
            // Answers exactly one request in the background and then closes the listener, so each
            // URL returned here serves a single execute().
            Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                if (hash != null)
                {
                    context.Response.AddHeader("hash", hash);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                listener.Close();
            });
            // The listener's prefix is the root, so any path would reach it, and this one matches
            // the bank status request.
            return "http://localhost:" + port + "/pelrofen/api/v2/eps/bankstatus";
        }

        [Fact]
        public void wrongPasswordGivesProtocolExceptionWithRcAndMsg()
        {
            // Signing with a wrong password makes the server answer with rc 5002 and its message,
            // which appear as Rc and Message of the exception.
            EpsBankstatusRequest request = at(gateway.project("wrong").createEpsBankstatusRequest("BKAUATWW"), urls.getEpsBankstatusUrl());
            PelroFenProtocolException e = Assert.Throws<PelroFenProtocolException>(() => request.execute());
            Assert.Equal(5002, e.Rc);
            Assert.Equal("hash invalid", e.Message);
        }

        [Fact]
        public void missingOrMismatchedReplyHashIsRefused()
        {
            string body = "{\"rc\":0,\"msg\":\"\",\"bic\":\"BKAUATWW\",\"bankname\":\"Bank\",\"eps\":1}";
            EpsBankstatusRequest unsigned = project.createEpsBankstatusRequest("BKAUATWW");
            unsigned.setOtherUrl(replyOnce(body, null));
            // Without a hash header the reply is refused before its body is read into a response.
            Assert.Equal("missing response 'hash' header field", Assert.Throws<PelroFenException>(() => unsigned.execute()).Message);

            EpsBankstatusRequest mismatched = project.createEpsBankstatusRequest("BKAUATWW");
            // This is a hash of the body plus one space, so it is well formed but does not match
            // the body.
            mismatched.setOtherUrl(replyOnce(body, hmac(body + " ", GatewayFixture.PASSWORD)));
            Assert.Equal("Error response hash mismatch", Assert.Throws<PelroFenException>(() => mismatched.execute()).Message);

            EpsBankstatusRequest signed = project.createEpsBankstatusRequest("BKAUATWW");
            // Lowercase hex of the correct hash is accepted, so the client compares hashes without
            // regard to case.
            signed.setOtherUrl(replyOnce(body, hmac(body, GatewayFixture.PASSWORD).ToLowerInvariant()));
            Assert.Equal("Bank", signed.execute().Bankname);
        }

        [Fact]
        public void nullMandatoryArgumentThrowsBeforeSendingAndEmptyIsAccepted()
        {
            List<KeyValuePair<string, string>> before = gateway.Server.getLastRequest();
            // The request factory throws for a null bic, and Assert.Throws<Exception> requires
            // exactly that type, not a subclass.
            Exception e = Assert.Throws<Exception>(() => project.createEpsTransactionRequest("eps-x", 100, "EUR", "Order", null,
                "https://shop.example/back", "https://shop.example/notify", null));
            Assert.Equal("'bic' is a mandatory field", e.Message);
            // The same list object as before shows that the server received no new request.
            Assert.Same(before, gateway.Server.getLastRequest());

            // Empty strings pass the mandatory check and are sent as empty fields.
            at(project.createEpsTransactionRequest("", 100, "EUR", "", "BKAUATWW", "https://shop.example/back",
                "https://shop.example/notify", null), urls.getEpsTransactionUrl()).execute();
            Assert.Contains(new KeyValuePair<string, string>("merchantTxId", ""), gateway.Server.getLastRequest());
        }

        [Fact]
        public void bodyIsSignedInOrderWithSourceIdAndHashLast()
        {
            at(project.createEpsTransactionRequest("eps-ä", 100, "EUR", "A & B", "BKAUATWW", "https://shop.example/back?a=1",
                "https://shop.example/notify", "K-9"), urls.getEpsTransactionUrl()).execute();
            List<KeyValuePair<string, string>> body = gateway.Server.getLastRequest();
            // Fields arrive in a fixed order, with the optional kassenzeichen present because it
            // was given, and sourceId and hash come last.
            Assert.Equal(new[] { "merchantId", "projectId", "merchantTxId", "amount", "currency", "purpose", "bic", "urlRedirect",
                "urlNotify", "kassenzeichen", "sourceId", "hash" }, body.Select(field => field.Key));
            // Values arrive as given, including the umlaut and the ampersand that form encoding
            // has to escape.
            Assert.Equal(new[] { "1", "2", "eps-ä", "100", "EUR", "A & B" }, body.Take(6).Select(field => field.Value));
            Assert.Equal(".NET", body[10].Value);
            // The signature covers the first ten values joined with no separator, and it leaves
            // out sourceId and the hash itself.
            string signed = String.Concat(body.Take(10).Select(field => field.Value));
            Assert.Equal(hmac(signed, GatewayFixture.PASSWORD), body[11].Value);
        }

        [Fact]
        public void urlProviderChoosesTheEnvironment()
        {
            // Only the preprod environment name selects the preprod host, while any other name or
            // null gives the production host, and the Merchant's provider in urls uses its own
            // host.
            Assert.StartsWith("https://preprod-payment.pelrofen.example/pelrofen/v2/",
                new PelroFenUrlProvider("GC2-PREPROD").getEpsBankstatusUrl());
            Assert.StartsWith("https://payment.pelrofen.example/pelrofen/v2/", new PelroFenUrlProvider("other").getCreditCardCaptureUrl());
            Assert.StartsWith("https://payment.pelrofen.example/pelrofen/v2/", new PelroFenUrlProvider(null).getEpsBankstatusUrl());
            Assert.Equal("https://payment.obderix.example/pelrofen/api/v2/transaction/capture", urls.getCreditCardCaptureUrl());
            // The SDK version is the same whether an environment is given or not.
            Assert.Equal("2.5.13", new PelroFenUrlProvider("gc2-preprod").getSdkVersion());
            Assert.Equal("2.5.13", new PelroFenUrlProvider().getSdkVersion());
        }

        [Fact]
        public void loggerGetsRequestAndResponseLinesWithPositiveTimeoutsOnly()
        {
            // The connect timeout of 5000 should appear in the log, and the read timeout of 0
            // should be left out.
            project.setConnectTimeout(5000);
            project.setReadTimeout(0);
            gateway.Log.Clear();
            at(project.createEpsBankstatusRequest("BKAUATWW"), urls.getEpsBankstatusUrl()).execute();
            // Each request makes one log entry, which holds the request line and the response line
            // joined by CRLF.
            string[] lines = gateway.Log.Single().Split("\r\n");
            // The logged URL is the redirected one, and the body is the form-encoded fields ending
            // with the same hash the server received.
            Assert.Equal("[EpsBankstatus-Request],URL:[" + gateway.at(urls.getEpsBankstatusUrl()) + "],ConnectTimeout:[5000],Body:["
                + "merchantId=1&projectId=2&bic=BKAUATWW&sourceId=.NET&hash=" + received("hash") + "]", lines[0]);
            Assert.StartsWith("[EpsBankstatus-Response],Hash:[", lines[1]);
            Assert.EndsWith("],Body:[{\"rc\":0,\"msg\":\"\",\"bic\":\"BKAUATWW\",\"bankname\":\"Bank BKAUATWW\",\"eps\":1}]", lines[1]);

            gateway.Log.Clear();
            EpsBankstatusRequest refused = project.createEpsBankstatusRequest("BKAUATWW");
            // Port 1 on localhost gives no reply, so execute() throws and the response half of the
            // log entry records that no response came.
            refused.setOtherUrl("http://localhost:1/pelrofen/api/v2/eps/bankstatus");
            Assert.Throws<PelroFenException>(() => refused.execute());
            Assert.EndsWith("[EpsBankstatus-Response],[No Response]", gateway.Log.Single());
        }
    }
}
