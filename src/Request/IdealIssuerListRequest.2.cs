/*
 * Requests the iDEAL issuer list and maps the "issuer" object of the JSON answer into a Dictionary
 * from property name to string value. No parameters are posted. The target URL comes from the
 * project's merchant URL provider, and executeRequest in the base class makes the call before
 * execute parses the result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
    public class IdealIssuerListRequest : PelroFenRequest
    {
        /// <summary>
        /// List of possible issuers
        /// </summary>
        protected const string ISSUER_RES = "issuer";

        /// <summary>
        /// Nothing to check; the project goes straight to the base.
        /// </summary>
        public IdealIssuerListRequest(Project project)
            : base(project)
        {
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getIdealIssuerListUrl();
        }

        /// <summary>
        /// Adds nothing, so the request carries no parameters from this class.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
        }

        /// <summary>
        /// If "issuer" is missing the dictionary is null. A non-object value, a non-string entry or
        /// a duplicate name fails the whole parse as a PelroFenException.
        /// </summary>
        public Response.IdealIssuerListResponse execute()
        {
            // Sits outside the try, so failures here are not turned into the parse exception.
            Newtonsoft.Json.Linq.JObject jsonResponse = executeRequest();

            Dictionary<string, string> issuer = null;
            try
            {
                Newtonsoft.Json.Linq.JToken issuerObj = jsonResponse.GetValue(ISSUER_RES);
                if (issuerObj != null)
                {
                    if (issuerObj.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        // An "issuer" of {} yields an empty dictionary. This differs from the null
                        // returned when the key is absent.
                        Dictionary<string, string> issuerTmp = new Dictionary<string, string>();
                        Newtonsoft.Json.Linq.JObject issuerObjObj = issuerObj.Value<Newtonsoft.Json.Linq.JObject>();
                        foreach (Newtonsoft.Json.Linq.JProperty pojo in issuerObjObj.Properties())
                        {
                            // Looks the value up again by the property's own name, which returns
                            // that property's value token.
                            Newtonsoft.Json.Linq.JToken issuerObjPojoObj = issuerObjObj.GetValue(pojo.Name);
                            if (issuerObjPojoObj != null)
                            {
                                // Example: {"A":"x"} adds A→x, while {"A":null} has type Null
                                // rather than String and throws the type error.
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
                // The inner exception records which check failed. Callers see only the
                // PelroFenException type.
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new Response.IdealIssuerListResponse(issuer);
        }

        /// <summary>
        /// Fixed label only; no issuer data is included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("IdealIssuerList");
            return sb.ToString();
        }
    }
}
