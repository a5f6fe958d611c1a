/*
 * Fetches the merchant's payment page projects from the PelroFen API and turns the JSON reply into
 * a response holding PaymentPageProject entries. The request sends no parameters, and its URL
 * comes from the project's merchant URL provider. execute runs the base request, reads the
 * "projects" array, and builds one entry per object element from that element's string fields. Any
 * problem with the reply's shape is rethrown as PelroFenException.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// A PaymentPageProjectsRequest is used for
    /// receiving data about all projects of the merchant.
    /// </summary>
    /// <seealso cref="PelroFen.Request.PelroFenRequest" />
    public class PaymentPageProjectsRequest : PelroFenRequest
    {
        /// <summary>
        /// Top-level key in the JSON reply; its value must be an array of project objects.
        /// </summary>
        protected const string PROJECTS_RES = "projects";

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentPageProjectsRequest"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public PaymentPageProjectsRequest(Project project) : base(project)
        {
        }

        /// <summary>
        /// Gets the request URL.
        /// </summary>
        /// <returns></returns>
        protected override string getRequestUrl()
        {
           // The URL is looked up through the project's merchant and its URL provider rather than
           // stored here, so the provider alone decides where this request goes.
           return this.getProject().getMerchant().getPelroFenUrlProvider().getPaymentPageProjectsUrl();
        }

        /// <summary>
        /// Add the parameter to send to the PelroFen API.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            // nothing to do
        }


        /// <summary>
        /// Executes this request.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="PelroFenException">
        /// Error parsing HTTP response
        /// </exception>
        public PaymentPageProjectsResponse execute()
        {
            // This call sits outside the try, so its failures are not wrapped in the "Error
            // parsing HTTP response" exception.
            Newtonsoft.Json.Linq.JObject Jsonresp = this.executeRequest();
            
            // Stays null when the reply has no "projects" key, so the response then carries null
            // rather than an empty array.
            PaymentPageProject[] result = null;
            try
            {
                JToken projectsArrayJToken = Jsonresp.GetValue(PROJECTS_RES);
                if (projectsArrayJToken != null)
                {
                    // A "projects" value of any other type, including a JSON null literal, takes
                    // the else branch and throws instead of yielding an empty result.
                    if (projectsArrayJToken.Type == JTokenType.Array)
                    {
                        List<PaymentPageProject> resultList = new List<PaymentPageProject>();
                        JEnumerable<JToken> projectArrayItems = projectsArrayJToken.Value<JArray>().Children();
                        foreach (JToken child in projectArrayItems)
                        {
                            if (child != null)
                            {
                                // An element that is a string or number aborts the whole parse
                                // rather than being skipped.
                                if (child.Type == JTokenType.Object)
                                {
                                    JObject childObj = child.Value<JObject>();
                                    String id = null;
                                    String name = null;
                                    String payMethod = null;
                                    String mode = null;
                                    // Each field is read only if the key is present and holds a
                                    // JSON string; for example "id": 5 or a missing "id" leaves id
                                    // null instead of failing.
                                    JToken idValueJToken = childObj.GetValue("id");
                                    if (idValueJToken != null && idValueJToken.Type == JTokenType.String)
                                    {
                                        id = idValueJToken.Value<string>();
                                    }
                                    JToken nameValueJToken = childObj.GetValue("name");
                                    if (nameValueJToken != null && nameValueJToken.Type == JTokenType.String)
                                    {
                                        name = nameValueJToken.Value<string>();
                                    }
                                    // The lookup key is all lowercase "paymethod", and this
                                    // GetValue overload matches names exactly, so a reply using
                                    // "payMethod" leaves the field null.
                                    JToken payMethodValueJToken = childObj.GetValue("paymethod");
                                    if (payMethodValueJToken != null && payMethodValueJToken.Type == JTokenType.String)
                                    {
                                        payMethod = payMethodValueJToken.Value<string>();
                                    }
                                    JToken modeValueJToken = childObj.GetValue("mode");
                                    if (modeValueJToken != null && modeValueJToken.Type == JTokenType.String)
                                    {
                                        mode = modeValueJToken.Value<string>();
                                    }
                                    // Every object element yields an entry in array order, even
                                    // one with all four fields null; for example [{"id":"a"},{}]
                                    // gives two entries.
                                    resultList.Add(new PaymentPageProject(id, name, payMethod, mode));
                                }
                                else
                                {
                                    throw new Exception("invalid json value type");
                                }
                            }
                        }
                        // An empty array produces an empty result array, unlike the missing-key
                        // case, which leaves the result null.
                        result = resultList.ToArray();
                    }
                    else
                    {
                        throw new Exception("invalid json value type '" + PROJECTS_RES +"'");
                    }
                }
                
            }
            catch (Exception e)
            {
                // Both type errors thrown above end up wrapped as PelroFenException with the
                // cause inside.
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new PaymentPageProjectsResponse(result);
        }

        /// <summary>
        /// Returns a <see cref="String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns only the fixed label, with no project or request details.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("PaymentPageProjects");
            return sb.ToString();
        }
    }
}
