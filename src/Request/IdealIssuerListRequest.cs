/*
 * Fetches the list of iDEAL issuers with a request that carries no parameters, and turns the
 * reply's issuer object into a string-to-string dictionary. execute walks each property of that
 * object and accepts only string values. A non-string value, or an issuer entry that is not an
 * object, throws, and each such throw is rethrown as a PelroFenException. If the reply has no
 * issuer key, the response is built with a null dictionary.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
	public class IdealIssuerListRequest : PelroFenRequest
	{
        protected const string ISSUER_RES = "issuer";


        /**
         * construct new ideal issuer list request object
         * 
         * @param project the project related to this request
         */
        public IdealIssuerListRequest(Project project) : base(project)
		{
        }

        override protected String getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getIdealIssuerListUrl();
        }

        /// <summary>
        /// Adds nothing, because this request carries no values of its own.
        /// </summary>
        override protected void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
        }

        /**
         * execute the request and parse response into ideal issuer list response object
         * 
         * @return ideal issuer list response object
         * 
         * @throws PelroFenException
         */
        public IdealIssuerListResponse execute()
        {
            JObject jsonObj = executeRequest();
            Dictionary<string, string> issuer = null;
            try
            {
                // JObject.GetValue returns null when the key is absent. A missing issuer key is
                // therefore not an error; it leaves issuer null instead of an empty dictionary.
                JToken issuerToken = jsonObj.GetValue(ISSUER_RES);
                if (issuerToken != null)
                {
                    if (issuerToken.Type == JTokenType.Object)
                    {
                        Dictionary<string, string> issuerDict = new Dictionary<string, string>();
                        JObject issuerObject = issuerToken.Value<JObject>();
                        // Each property becomes one dictionary entry. For example, a reply issuer
                        // of {"A1":"Bank one"} yields the key A1 with the value "Bank one".
                        foreach (JProperty prop in issuerObject.Properties())
                        {
                            // A JSON null is a token of type Null, not a C# null. Such a value
                            // fails the string test below and throws "invalid json value type".
                            JToken tokenValue = issuerObject.GetValue(prop.Name);
                            if (tokenValue != null)
                            {
                                if (tokenValue.Type == JTokenType.String)
                                {
                                    // Property names within one JObject are distinct, so Add does
                                    // not meet a duplicate key here.
                                    issuerDict.Add(prop.Name, tokenValue.Value<string>());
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
                        // issuer is assigned only after every property has passed, so a partially
                        // filled dictionary never reaches the response.
                        issuer = issuerDict;
                    }
                    else
                    {
                        // An issuer given as an array, string or number is rejected here, not
                        // treated as an empty list.
                        throw new Exception("invalid json value type 'issuer'");
                    }
                }
            }
            catch (Exception e)
            {
                // Every parsing throw above, including the plain Exceptions, reaches the caller as
                // a PelroFenException with the original as the inner exception.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new IdealIssuerListResponse(issuer);
        }


        override public String ToString()
        {
            StringBuilder retval = new StringBuilder();
            retval.Append("IdealIssuerList");
            return retval.ToString();
        }

    }
}
