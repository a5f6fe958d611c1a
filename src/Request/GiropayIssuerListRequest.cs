/*
 * Fetches the list of banks. The request carries nothing beyond merchantId and projectId, and
 * execute turns the reply's issuer object into a string dictionary for GiropayIssuerListResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	public class GiropayIssuerListRequest : PelroFenRequest
	{
		#region constants

		protected const string ISSUER_RES = "issuer"; // giropay

		#endregion

		public GiropayIssuerListRequest(Project project)
			: base(project) { }

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider().getGiropayIssuerListUrl();
		}

		/// <summary>
		/// Nothing is added, so the hash covers only merchantId and projectId.
		/// </summary>
		protected override void addParameters(List<RequestEntry> parameters){}

		/// <summary>
		/// A missing issuer member gives a null dictionary rather than an error. An issuer that is
		/// not an object, or any member of it whose value is not a string, is wrapped as
		/// PelroFenException. For example, {"A":"Bank A"} maps key A to "Bank A", while {"A":1}
		/// fails.
		/// </summary>
		public GiropayIssuerListResponse execute()
		{
			JObject jsonObject = executeRequest();
			Dictionary<string, string> issuer = null;
			try
			{
				JToken issuerJson = jsonObject.GetValue(ISSUER_RES);
				if (issuerJson != null)
				{
					if (issuerJson.Type == JTokenType.Object)
					{
						Dictionary<string, string> dict = new Dictionary<string, string>();
						JObject issuerJsonObject = (JObject)issuerJson;
						foreach (JProperty issuerJsonValue in issuerJsonObject.Properties())
						{
							JToken tokenValue = issuerJsonObject.GetValue(issuerJsonValue.Name);
							if (tokenValue != null)
							{
								if (tokenValue.Type == JTokenType.String)
								{
									dict.Add(issuerJsonValue.Name, (string)tokenValue);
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
						// The dictionary is assigned only after every member has passed, so a
						// failure part way through never returns a partial list.
						issuer = dict;
					}
					else
					{
						throw new Exception("invalid json value type '" + ISSUER_RES + "'");
					}
				}
			}
			catch (Exception e)
			{
				throw new PelroFenException("Error parsing HTTP response", e);
			}
			return new GiropayIssuerListResponse(issuer);
		}

		/// <summary>
		/// Serves as the log prefix, e.g. [GiropayIssuerList-Request].
		/// </summary>
		public override string ToString()
		{
			StringBuilder logMessage = new StringBuilder();
			logMessage.Append("GiropayIssuerList");
			return logMessage.ToString();
		}
	}
}
