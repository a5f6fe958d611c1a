/*
 * Fetches the giropay issuer list and turns the "issuer" JSON object of the answer into a
 * dictionary from property name to string value. The target URL is read from the project's
 * merchant through its URL provider. No parameters of its own are sent. execute has the base class
 * send the request, then checks and copies the answer, so the response holds either null when
 * "issuer" is absent or one entry per property.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// giropay with expectation of payer’s BIC
    /// In addition to the BlwConnect and signature you need, the BIC (SWIFT bank identification code = 8 or 11 characters identification code) of the account from which the payment shall be triggered. This information you get via a server-to-server communication – please see the relevant chapter in the interface documentation.
    /// </summary>
    public class GiropayIssuerListRequest : PelroFenRequest
    {
        /// <summary>
        /// List of possible issuers
        /// </summary>
        protected const string ISSUER_RES = "issuer";

        /// <summary>
        /// Only the project is needed; nothing else is checked or stored.
        /// </summary>
        public GiropayIssuerListRequest(Project project)
            : base(project)
        {
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropayIssuerListUrl();
        }

        /// <summary>
        /// Adds nothing, so this request carries no parameters of its own.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
        }

        public Response.GiropayIssuerListResponse execute()
        {
            // This call is outside the try, so failures raised by executeRequest reach the caller
            // unwrapped.
            Newtonsoft.Json.Linq.JObject jsonResponse = executeRequest();

            // Stays null when the answer has no "issuer" key, so the response gets null rather
            // than an empty dictionary.
            Dictionary<string, string> issuer = null;
            try
            {
                Newtonsoft.Json.Linq.JToken issuerObj = jsonResponse.GetValue(ISSUER_RES);
                if (issuerObj != null)
                {
                    if (issuerObj.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        // Filled in a temporary that is assigned to issuer only after every entry
                        // has passed its checks.
                        Dictionary<string, string> issuerTmp = new Dictionary<string, string>();
                        Newtonsoft.Json.Linq.JObject issuerObjObj = issuerObj.Value<Newtonsoft.Json.Linq.JObject>();
                        foreach (Newtonsoft.Json.Linq.JProperty pojo in issuerObjObj.Properties())
                        {
                            Newtonsoft.Json.Linq.JToken issuerObjPojoObj = issuerObjObj.GetValue(pojo.Name);
                            if (issuerObjPojoObj != null)
                            {
                                // A JSON null is a token of type Null, not a C# null, so it ends
                                // in the type error below. Example: {"A":"x","B":1} fails on B.
                                if (issuerObjPojoObj.Type == Newtonsoft.Json.Linq.JTokenType.String)
                                {
                                    issuerTmp.Add(pojo.Name, issuerObjPojoObj.Value<string>());
                                }
                                else
                                {
                                    throw new Exception("invalid json value type");
                                }
                            }
                            else
                            {
                                throw new Exception("missing mandatory json value");
                            }
                        }
                        issuer = issuerTmp;
                    }
                    else
                    {
                        throw new Exception("invalid json value type '" + ISSUER_RES + "'");
                    }
                }
            }
            catch (Exception e)
            {
                // Every error inside the try, including the checks above, is rethrown as a
                // PelroFenException, with the cause kept as the inner exception.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new Response.GiropayIssuerListResponse(issuer);
        }

        /// <summary>
        /// Returns the fixed request name only, with no field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GiropayIssuerList");
            return sb.ToString();
        }
    }
}
