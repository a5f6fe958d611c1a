/*
 * Downloads the issuer list and turns the issuer object of the JSON reply into a dictionary of
 * strings. No request parameters are sent, so the request depends only on the endpoint the
 * project's URL provider gives. execute checks the shape of the reply itself instead of using
 * JsonTools.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class EpsIssuerListRequest : PelroFenRequest
    {
        protected const string ISSUER_RES = "issuer";

        public EpsIssuerListRequest(Project project) : base(project)
        {
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getEpsIssuerListUrl();
        }

        /// <summary>
        /// Adds nothing, because this request takes no parameters.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
        }

        /// <summary>
        /// A reply without an issuer key gives a response holding a null dictionary, not an error.
        /// An issuer value that is not an object, or any member whose value is not a string, throws
        /// and is rethrown as PelroFenException. Example: {"issuer":{"A":"B","C":"D"}} gives a
        /// two-entry dictionary A→B and C→D, while {"issuer":{"A":1}} fails with invalid json value
        /// type.
        /// </summary>
        public ObdeRix.PelroFen.Response.EpsIssuerListResponse execute()
        {
            JObject response = this.executeRequest();
            Dictionary<string, string> issuer = null;
            try
            {
                JToken issuerToken = response.GetValue(ISSUER_RES);
                if (issuerToken != null)
                {
                    if (issuerToken.Type == JTokenType.Object)
                    {
                        // Built in a separate dictionary and assigned to issuer only after every
                        // member has passed the loop.
                        Dictionary<string, string> issuerDict = new Dictionary<string, string>();
                        JObject issuerObject = issuerToken.Value<JObject>();
                        foreach (JProperty key in issuerObject.Properties())
                        {
                            JToken issuerValue = issuerObject.GetValue(key.Name);
                            if (issuerValue != null)
                            {
                                if (issuerValue.Type == JTokenType.String)
                                {
                                    issuerDict.Add(key.Name, issuerValue.Value<string>());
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
                        issuer = issuerDict;
                    }
                    else
                    {
                        throw new Exception("invalid json value type 'issuer'");
                    }
                }
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.EpsIssuerListResponse(issuer);
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("EpsIssuerList");
            return result.ToString();
        }
    }
}
