// Stand-in for the PelroFen payment gateway (not the real service). It answers the library's
// POSTs on localhost: checks the project's hash, makes up what the gateway would make (references,
// backend ids, results, issuer lists) from the request's fields, and signs each reply body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace PelroFenGateway
{
    public class GatewayServer : IDisposable
    {
        private const string PATH_PREFIX = "/pelrofen/api/v2/";

        private readonly int port;
        private readonly Dictionary<string, string> passwords;
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, JsonObject> transactions = new Dictionary<string, JsonObject>();
        private readonly Dictionary<string, JsonObject> girocodes = new Dictionary<string, JsonObject>();
        private List<KeyValuePair<string, string>> lastRequest;
        private int counter;

        public GatewayServer(int port, Dictionary<string, string> passwords)
        {
            this.port = port;
            this.passwords = passwords;
            listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public void start()
        {
            listener.Start();
            Thread thread = new Thread(serve);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>The form fields of the last request received, in body order.</summary>
        public List<KeyValuePair<string, string>> getLastRequest()
        {
            return lastRequest;
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static string hmac(string input, string password)
        {
            using (HMACMD5 hmacMd5 = new HMACMD5(Encoding.UTF8.GetBytes(password)))
            {
                return Convert.ToHexString(hmacMd5.ComputeHash(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            }
        }

        private void serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        private void answer(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=', 2);
                form.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(parts[0]),
                        parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : ""));
            }
            lastRequest = form;

            StringBuilder signed = new StringBuilder();
            foreach (KeyValuePair<string, string> field in form)
            {
                if (field.Key != "sourceId" && field.Key != "hash")
                {
                    signed.Append(field.Value);
                }
            }
            string password;
            passwords.TryGetValue(get(form, "projectId") ?? "", out password);

            JsonObject reply;
            if (password == null)
            {
                reply = error(5002, "unknown project");
            }
            else if (!String.Equals(hmac(signed.ToString(), password), get(form, "hash"), StringComparison.OrdinalIgnoreCase))
            {
                reply = error(5002, "hash invalid");
            }
            else
            {
                string path = context.Request.Url.AbsolutePath;
                reply = path.StartsWith(PATH_PREFIX) ? operate(path.Substring(PATH_PREFIX.Length), form) : null;
                if (reply == null)
                {
                    reply = error(5004, "call invalid");
                }
            }

            string replyBody = reply.ToJsonString();
            if (password != null)
            {
                context.Response.AddHeader("hash", hmac(replyBody, password));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(replyBody);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>Builds the reply for one operation, or null for a path the gateway lacks.</summary>
        private JsonObject operate(string operation, List<KeyValuePair<string, string>> form)
        {
            JsonObject reply = new JsonObject { ["rc"] = 0, ["msg"] = "" };
            string reference = get(form, "reference");
            string bic = get(form, "bic");
            JsonObject stored = null;
            if (reference != null)
            {
                transactions.TryGetValue(reference, out stored);
            }
            switch (operation)
            {
                case "eps/bankstatus":
                    reply["bic"] = bic;
                    reply["bankname"] = "Bank " + bic;
                    reply["eps"] = 1;
                    return reply;
                case "giropay/bankstatus":
                    reply["bankcode"] = 10000000 + (int)(bic ?? "").Aggregate(0L, (code, c) => (code * 31 + c) % 90000000);
                    reply["bic"] = bic;
                    reply["bankname"] = "Bank " + bic;
                    reply["giropay"] = 1;
                    reply["giropayid"] = 1;
                    return reply;
                case "eps/issuer":
                case "giropay/issuer":
                case "ideal/issuer":
                    string country = operation.StartsWith("eps") ? "AT" : operation.StartsWith("ideal") ? "NL" : "DE";
                    reply["issuer"] = new JsonObject
                    {
                        ["BANK" + country + "AA"] = "First Bank " + country,
                        ["BANK" + country + "BB"] = "Second Bank " + country
                    };
                    return reply;
                case "transaction/start":
                case "transaction/payment":
                    string newReference = newId("ref");
                    JsonObject transaction = new JsonObject
                    {
                        ["merchantTxId"] = get(form, "merchantTxId"),
                        ["amount"] = toInt(get(form, "amount")),
                        ["currency"] = get(form, "currency"),
                        ["bic"] = bic,
                        ["backendTxId"] = newId("backend"),
                        ["resultPayment"] = 4000
                    };
                    transactions[newReference] = transaction;
                    reply["reference"] = newReference;
                    string mandateReference = get(form, "mandateReference") ?? (operation.EndsWith("payment") ? newId("mandate") : null);
                    if (mandateReference != null)
                    {
                        reply["mandateReference"] = mandateReference;
                    }
                    if (operation.EndsWith("start"))
                    {
                        reply["redirect"] = "http://localhost:" + port + "/redirect/" + newReference;
                    }
                    else
                    {
                        reply["backendTxId"] = (string)transaction["backendTxId"];
                        reply["resultPayment"] = 4000;
                    }
                    return reply;
                case "transaction/capture":
                case "transaction/refund":
                case "transaction/void":
                    string childReference = newId("ref");
                    reply["reference"] = childReference;
                    reply["referenceParent"] = reference;
                    reply["merchantTxId"] = get(form, "merchantTxId") ?? (string)stored?["merchantTxId"];
                    reply["backendTxId"] = newId("backend");
                    reply["amount"] = get(form, "amount") != null ? toInt(get(form, "amount")) : (int?)stored?["amount"] ?? 0;
                    reply["currency"] = get(form, "currency") ?? (string)stored?["currency"];
                    reply["resultPayment"] = 4000;
                    transactions[childReference] = new JsonObject
                    {
                        ["merchantTxId"] = (string)reply["merchantTxId"], ["amount"] = (int)reply["amount"],
                        ["currency"] = (string)reply["currency"], ["backendTxId"] = (string)reply["backendTxId"],
                        ["resultPayment"] = 4000
                    };
                    return reply;
                case "transaction/status":
                    if (stored == null)
                    {
                        return error(5034, "transaction not found");
                    }
                    reply["reference"] = reference;
                    reply["backendTxId"] = (string)stored["backendTxId"];
                    reply["amount"] = (int)stored["amount"];
                    reply["currency"] = (string)stored["currency"];
                    reply["resultPayment"] = (int)stored["resultPayment"];
                    reply["resultAVS"] = 4020;
                    reply["obvName"] = "Holder of " + reference;
                    return reply;
                case "creditcard/pkninfo":
                    reply["pkn"] = "pkn-" + reference;
                    reply["cardnumber"] = "411111******1111";
                    reply["expiremonth"] = "12";
                    reply["expireyear"] = "2030";
                    return reply;
                case "directdebit/pkninfo":
                    reply["pkn"] = "pkn-" + reference;
                    reply["holder"] = "Holder of " + reference;
                    reply["bankcode"] = "12345678";
                    reply["bankaccount"] = "1234567890";
                    reply["iban"] = "DE02123456781234567890";
                    return reply;
                case "creditcard/senderinfo":
                    reply["accountholder"] = "Holder of " + reference;
                    reply["pan"] = "411111******1111";
                    reply["expdate"] = "12/30";
                    reply["brand"] = "VISA";
                    return reply;
                case "eps/senderinfo":
                case "ideal/senderinfo":
                case "directdebit/senderinfo":
                case "transaction/senderinfo":
                    reply["accountholder"] = "Holder of " + reference;
                    reply["iban"] = "DE02123456781234567890";
                    reply["bic"] = (string)stored?["bic"] ?? "BANKDEFFXXX";
                    return reply;
                case "girocode/createepc":
                    JsonObject girocode = new JsonObject();
                    foreach (string name in new string[] { "currency", "purposetext", "paymentreference", "purposecode", "infotext", "receivername", "receiveriban", "receiverbic" })
                    {
                        girocode[name] = get(form, name);
                    }
                    girocode["amount"] = toInt(get(form, "amount"));
                    girocode["girocodereference"] = newId("girocode");
                    girocode["image"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(String.Join("\n", "BCD", "002", "1", "SCT",
                            get(form, "receiverbic"), get(form, "receivername"), get(form, "receiveriban"),
                            get(form, "currency") + get(form, "amount"), get(form, "purposecode"), get(form, "paymentreference"),
                            get(form, "purposetext"), get(form, "infotext"))));
                    girocodes[(string)girocode["girocodereference"]] = girocode;
                    reply["girocodereference"] = (string)girocode["girocodereference"];
                    reply["image"] = (string)girocode["image"];
                    return reply;
                case "girocode/getepc":
                    JsonObject found;
                    if (!girocodes.TryGetValue(get(form, "girocodereference") ?? "", out found))
                    {
                        return error(5034, "girocode not found");
                    }
                    foreach (KeyValuePair<string, JsonNode> field in found)
                    {
                        reply[field.Key] = field.Value?.DeepClone();
                    }
                    return reply;
                case "paypage/projects":
                    JsonArray projects = new JsonArray();
                    foreach (string id in passwords.Keys)
                    {
                        projects.Add(new JsonObject { ["id"] = id, ["name"] = "Project " + id, ["paymethod"] = "1", ["mode"] = "TEST" });
                    }
                    reply["projects"] = projects;
                    return reply;
                case "paypage/init":
                    string pageReference = newId("page");
                    string url = "http://localhost:" + port + "/paypage/" + pageReference;
                    transactions[pageReference] = new JsonObject
                    {
                        ["merchantTxId"] = get(form, "merchantTxId"), ["amount"] = toInt(get(form, "amount")),
                        ["currency"] = get(form, "currency"), ["backendTxId"] = newId("backend"), ["resultPayment"] = 4000
                    };
                    reply["reference"] = pageReference;
                    reply["url"] = url;
                    if (!String.IsNullOrEmpty(get(form, "qrcodeReturn")))
                    {
                        reply["qrcode"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(url));
                    }
                    return reply;
                default:
                    return null;
            }
        }

        private static JsonObject error(int rc, string msg)
        {
            return new JsonObject { ["rc"] = rc, ["msg"] = msg };
        }

        private static string get(List<KeyValuePair<string, string>> form, string key)
        {
            foreach (KeyValuePair<string, string> field in form)
            {
                if (field.Key == key && field.Value != "")
                {
                    return field.Value;
                }
            }
            return null;
        }

        private static int toInt(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }

        private string newId(string prefix)
        {
            return prefix + "-" + Interlocked.Increment(ref counter);
        }
    }
}
