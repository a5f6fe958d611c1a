/*
 * Fetches the list of EPS issuers, sending only the merchantId and projectId that the base class
 * adds to every request. execute turns the reply's issuer object into a dictionary keyed by
 * property name with string values. The dictionary stays null when the reply has no issuer key.
 */
using System;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Request
{
    public class EpsIssuerListRequest : PelroFenRequest
    {
        protected const String ISSUER_RES = "issuer";

        public EpsIssuerListRequest(Project project)
            : base(project)
        {
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getEpsIssuerListUrl();
        }

        /// <summary>
        /// Adds nothing, so the hash seed is only the merchantId and projectId values, e.g. "1000"
        /// and "20" give "100020".
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
        }

        /// <exception cref="PelroFenException"></exception>
        /// <exception cref="PelroFenProtocolException"></exception>
        public EpsIssuerListResponse execute()
        {
            JObject response = executeRequest();
            Dictionary<String, String> issuer = null;
            try
            {
                // An absent issuer key yields null and skips parsing, so the response gets a null
                // dictionary rather than an empty one. An empty JSON object gives an empty
                // dictionary.
                JToken issuerObj = response.GetValue(ISSUER_RES);
                if (issuerObj != null)
                {
                    if (issuerObj.Type == JTokenType.Object)
                    {
                        Dictionary<String, String> issuers = new Dictionary<String, String>();
                        JObject issuersObj = ((JObject) issuerObj).Value<JObject>();
                        foreach (JProperty codeProp in issuersObj.Properties())
                        {
                            JToken nameObj = issuersObj.GetValue(codeProp.Name);
                            if (nameObj != null)
                            {
                                // Each name must be a JSON string. A number, an object or a JSON
                                // null (which arrives as a token of type Null) throws.
                                if (nameObj.Type == JTokenType.String)
                                {
                                    // Dictionary.Add throws on a duplicate key; the catch below
                                    // turns that into a PelroFenException.
                                    issuers.Add(codeProp.Name, ((JValue) nameObj).Value<String>());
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
                        issuer = issuers;
                    }
                    else
                    {
                        throw new Exception("invalid json value type 'issuer'");
                    }
                }
            }
            catch (Exception ex)
            {
                // Type errors, duplicate codes and non-object issuer values all surface as this
                // one exception, with the cause attached.
                throw new PelroFenException("Error parsing HTTP response", ex);
            }
            return new EpsIssuerListResponse(issuer);
        }

        /// <summary>
        /// to string method.
        /// </summary>
        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("EpsIssuerList");
            return result.ToString();
        }
    }
}
