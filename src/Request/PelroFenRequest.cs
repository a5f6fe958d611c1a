/*
 * Builds, sends and checks the requests of this client: a subclass supplies its URL and its extra
 * parameters, and this base class does the rest. getRequestParameters puts merchantId and
 * projectId first, then the subclass's entries. prepareRequestAndGetResponse form-encodes them,
 * appends sourceId and a hash over the concatenated raw values, posts the body and logs the
 * exchange. executeRequest then parses the JSON reply, requires rc and msg, rejects an rc that
 * isRCOK refuses, and compares the hash header with the project's hash of the body before handing
 * the JObject to the subclass's execute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
	/// <summary>
	/// Subclasses implement getRequestUrl and addParameters, and call executeRequest from their own
	/// execute method.
	/// </summary>
	public abstract class PelroFenRequest
	{
		#region constants

		protected const string MERCHANT_ID_REQ = "merchantId";
		protected const string PROJECT_ID_REQ = "projectId";
		protected const string HASH = "hash"; // request, response
		protected const string SOURCE_ID = "sourceId";
		/// <summary>
		/// Sent as sourceId on every request, but left out of the value string that is signed.
		/// </summary>
		protected const string SOURCE_ID_VALUE = ".NET";
		/// <summary>
		/// The header read in doPostRequest and compared in executeRequest against the hash of the
		/// reply body.
		/// </summary>
		protected const string RESPONSE_HASH_HEADER = HASH;
		protected const string RESPONSE_RC = "rc";
		protected const string RESPONSE_MSG = "msg";

		#endregion

		#region RequestEntry

		/// <summary>
		/// One form field. A list of these keeps parameter order, which matters because the hash is
		/// built from the values in that same order.
		/// </summary>
		protected class RequestEntry
		{
			public string Key { get; set; }
			public string Value { get; set; }
		}

		#endregion

		#region Response

		/// <summary>
		/// The raw HTTP result: status code, value of the hash header, and the body decoded as
		/// UTF-8.
		/// </summary>
		protected class Response
		{
			public int StatusCode { get; set; }
			public string HeaderField { get; set; }
			public string MessageBody { get; set; }
		}

		#endregion

		protected Project project;
		/// <summary>
		/// When set, replaces the subclass URL for this request (see getActualRequestUrl).
		/// </summary>
		protected string otherUrl;
		
		public PelroFenRequest(Project project)
		{
			this.project = project;
		}

		public Project getProject()
		{
			return project;
		}

		public void setOtherUrl(String otherUrl)
		{
			this.otherUrl = otherUrl;
		}

		/// <summary>
		/// Used both for posting and for the log line, so both always show the same URL.
		/// </summary>
		protected string getActualRequestUrl()
		{
			if (otherUrl != null)
			{
				return otherUrl;
			}
			else
			{
				return getRequestUrl();
			}
		}

		protected abstract string getRequestUrl();

		protected abstract void addParameters(List<RequestEntry> parameters);

		/// <summary>
		/// The order is fixed: merchantId, projectId, then whatever addParameters appends. A bank
		/// status request, for example, yields merchantId, projectId, bic. The hash covers these
		/// values in this order, so reordering them changes the signature.
		/// </summary>
		protected RequestEntry[] getRequestParameters()
		{
			List<RequestEntry> parameters = new List<RequestEntry>();
			parameters.Add(new RequestEntry { Key = MERCHANT_ID_REQ, Value = Convert.ToString(getProject().getMerchant().getId()) });
			parameters.Add(new RequestEntry { Key = PROJECT_ID_REQ, Value = Convert.ToString(getProject().getId()) });
			addParameters(parameters);
			return parameters.ToArray();
		}

		/// <summary>
		/// Reads a named member leniently: a missing member or a JSON null gives null, integers and
		/// numeric strings convert across types, and any other type throws. The getMand variants
		/// turn null into an exception.
		/// </summary>
		protected abstract class JsonTools
		{
			public static int? getInt(JObject jsonObject, String name)
			{
				int? value = null;
				JToken tokenValue = jsonObject.GetValue(name);
				if (tokenValue != null)
				{
					if (tokenValue.Type == JTokenType.Integer)
					{
						value = tokenValue.Value<int>();
					}
					else if (tokenValue.Type == JTokenType.String)
					{
						// int.Parse throws on non-numeric text such as "12a"; callers wrap that
						// failure in PelroFenException.
						value = int.Parse((string)tokenValue);
					}
					else if (tokenValue.Type == JTokenType.Null)
					{
						value = null;
					}
					else
					{
						throw new Exception("invalid json value type '" + name + "'");
					}
				}
				return value;
			}

			public static int getMandInt(JObject jsonObject, String name)
			{
				int? value = getInt(jsonObject, name);
				if (value == null)
				{
					throw new Exception("missing mandatory json value '" + name + "'");
				}
				return (int)value;
			}

			public static string getString(JObject jsonObject, String name)
			{
				string value = null;
				JToken tokenValue = jsonObject.GetValue(name);
				if (tokenValue != null)
				{
					if (tokenValue.Type == JTokenType.String)
					{
						value = (string)tokenValue;
					}
					else if (tokenValue.Type == JTokenType.Integer)
					{
						// An integer member comes back as its decimal text, e.g. 42 becomes "42".
						value = tokenValue.Value<int>().ToString();
					}
					else if (tokenValue.Type == JTokenType.Null)
					{
						value = null;
					}
					else
					{
						throw new Exception("invalid json value type'" + name + "'");
					}
				}
				return value;
			}

			public static string getMandString(JObject jsonObject, String name)
			{
				string value = getString(jsonObject, name);
				if (value == null)
				{
					throw new Exception("missing mandatory json value '" + name + "'");
				}
				return value;
			}
		}

		/// <summary>
		/// A parse error or a missing rc or msg becomes PelroFenException. A readable reply
		/// whose rc is not accepted becomes PelroFenProtocolException carrying rc and msg. The
		/// rc check runs before the hash check, so a protocol error is reported without the
		/// signature being checked.
		/// </summary>
		protected JObject executeRequest()
		{		
			JObject jsonObject = null;
			int rc = 0;
			string msg = null;
			Response response = prepareRequestAndGetResponse(); // log inside

			try
			{
				jsonObject = JObject.Parse(response.MessageBody);
				rc = JsonTools.getMandInt(jsonObject, RESPONSE_RC);
				msg = JsonTools.getMandString(jsonObject, RESPONSE_MSG);
			}
			catch (Exception e)
			{
				// throwPelroFenException throws on every path, so execution never continues
				// from here with a null jsonObject.
				throwPelroFenException("Error executing request", e);
			}

			if (isRCOK(rc) == false)
			{
				throw new PelroFenProtocolException(rc, msg);
			}

			string hashHeaderField = response.HeaderField;
			if (String.IsNullOrEmpty(hashHeaderField))
			{
				throw new PelroFenException("missing response '" + RESPONSE_HASH_HEADER + "' header field");
			}
			// The signature is recomputed over the exact body text received, and the comparison
			// ignores letter case.
			string hash = project.getHash(response.MessageBody);
			if (String.Equals(hashHeaderField, hash, StringComparison.OrdinalIgnoreCase) == false)
			{
				throw new PelroFenException("Error response hash mismatch");
			}
			return jsonObject;
		}

		/// <summary>
		/// Virtual so a subclass can accept further result codes; this base accepts only
		/// ErrorNumbers.OK.
		/// </summary>
		protected virtual bool isRCOK(int rc)
		{
			if (rc == ErrorNumbers.OK)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Builds the body, then posts it. The finally block logs the request even when posting
		/// throws, and in that case the response is logged as missing.
		/// </summary>
		protected Response prepareRequestAndGetResponse()
		{
			string requestMessageBody = null;
			try
			{
				RequestEntry[] parameters = getRequestParameters();
				StringBuilder messageBody = new StringBuilder();
				StringBuilder parameterValues = new StringBuilder();
	
				foreach (var parameter in parameters)
				{
					// Puts a separator before every pair but the first. Keys and values are
					// URL-encoded as UTF-8, but the hash input uses the raw values.
					if (messageBody.Length != 0)
					{
						messageBody.Append("&");
					}
					messageBody.Append(HttpUtility.UrlEncode(parameter.Key, Encoding.UTF8));
					messageBody.Append("=");
					messageBody.Append(HttpUtility.UrlEncode(parameter.Value, Encoding.UTF8));
					
					// Values are joined with no separator: merchant 1, project 2 and bic ABC give
					// "12ABC", which is the string getHash signs.
					parameterValues.Append(parameter.Value);
				}
				// sourceId
				messageBody.Append("&");
				messageBody.Append(HttpUtility.UrlEncode(SOURCE_ID, Encoding.UTF8));
				messageBody.Append("=");
				messageBody.Append(HttpUtility.UrlEncode(SOURCE_ID_VALUE, Encoding.UTF8));
				// hash
				messageBody.Append("&");
				messageBody.Append(HttpUtility.UrlEncode(HASH, Encoding.UTF8));
				messageBody.Append("=");
				// The hash goes last, and neither it nor sourceId is part of the signed string.
				messageBody.Append(HttpUtility.UrlEncode(project.getHash(parameterValues.ToString()), Encoding.UTF8));
				requestMessageBody = messageBody.ToString();
			}
			catch (Exception e)
			{
				throwPelroFenException("Error preparing request", e);
			}

			Response response = null;
			try
			{
				response = doPostRequest(getActualRequestUrl(),
					getProject().getMerchant().getPelroFenUrlProvider().getSdkVersion(),
					requestMessageBody,
					RESPONSE_HASH_HEADER,
					project.getConnectTimeout(),
					project.getReadTimeout());
			}
			finally
			{
				log(requestMessageBody, response);
			}

			return response;
		}

		/// <summary>
		/// Builds one two-line entry. The first line holds the request: its URL, each timeout only
		/// when it is positive, and the encoded body. The second holds the response hash and body,
		/// or [No Response]. The subclass ToString names the request, e.g.
		/// [GiropayCapture-Request].
		/// </summary>
		protected void log(string requestMessageBody, Response response)
		{
			StringBuilder logMessage = new StringBuilder();
			logMessage.Append("[");
			logMessage.Append(ToString());
			logMessage.Append("-Request],");
			logMessage.Append("URL:[");
			logMessage.Append(getActualRequestUrl());
			logMessage.Append("],");
			int connectTimeout = project.getConnectTimeout();
			if (connectTimeout > 0)
			{
				logMessage.Append("ConnectTimeout:[");
				logMessage.Append(connectTimeout);
				logMessage.Append("],");
			}
			int readTimeout = project.getReadTimeout();
			if (readTimeout > 0)
			{
				logMessage.Append("ReadTimeout:[");
				logMessage.Append(readTimeout);
				logMessage.Append("],");
			}
			logMessage.Append("Body:[");
			logMessage.Append(requestMessageBody);
			logMessage.Append("]\r\n");
			logMessage.Append("[");
			logMessage.Append(ToString());
			logMessage.Append("-Response],");
			if (response != null)
			{
				logMessage.Append("Hash:[");
				logMessage.Append(response.HeaderField);
				logMessage.Append("],");
				logMessage.Append("Body:[");
				logMessage.Append(response.MessageBody);
				logMessage.Append("]");
			}
			else
			{
				logMessage.Append("[No Response]");
			}
			log(logMessage.ToString());
		}

		/// <summary>
		/// Posts the body with caching disabled and returns the status, the named header and the
		/// full body. Any failure becomes PelroFenException, and a timeout of zero or less
		/// leaves the WebRequest default in place.
		/// </summary>
		protected Response doPostRequest(string gcurl, string sdkVersion, string messageBody, string responseHeaderFieldName,
    			int connectTimeout, int readTimeout)
		{
			Stream requestStream = null;
			WebResponse webResponse = null;
			Stream responseStream = null;
			StreamReader reader = null;
      
			try
			{
				WebRequest webRequest = WebRequest.Create(gcurl);
				webRequest.Method = "POST";
				webRequest.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

				byte[] body = Encoding.UTF8.GetBytes(messageBody);

				webRequest.ContentType = "application/x-www-form-urlencoded; charset: UTF-8";
				// Set from the encoded byte array, because the header counts bytes rather than
				// characters.
				webRequest.ContentLength = body.Length;
				webRequest.Headers.Add("X-PelroFen-SDK-Version", sdkVersion);
				webRequest.Headers.Add("X-PelroFen-SDK-Typ", "dotnet");


				if (connectTimeout > 0)
				{
					webRequest.Timeout = connectTimeout;
				}
				// ReadWriteTimeout exists only on HttpWebRequest, hence the cast; it limits the
				// stream reads and writes, while Timeout covers getting the stream and the
				// response.
				if (readTimeout > 0)
				{
					((HttpWebRequest)webRequest).ReadWriteTimeout = readTimeout;
				}
				
				requestStream = webRequest.GetRequestStream();
				requestStream.Write(body, 0, body.Length);

				// For an HTTP error status GetResponse throws WebException, which the catch below
				// wraps; so statusCode is read only from responses that succeeded.
				webResponse = webRequest.GetResponse();
				int statusCode = (int)((HttpWebResponse) webResponse).StatusCode;
				string responseHeaderField = ((HttpWebResponse)webResponse).GetResponseHeader(responseHeaderFieldName);
        
				responseStream = webResponse.GetResponseStream();
				reader = new StreamReader(responseStream, Encoding.UTF8);

				StringBuilder responseMessageBodyBuffer = new StringBuilder();
				char[] rBuffer = new char[256];
				// Reads up to 256 characters at a time until Read returns 0 at the end of the
				// stream.
				int count = reader.Read(rBuffer, 0, rBuffer.Length);
				while (count > 0)
				{
					responseMessageBodyBuffer.Append(new String(rBuffer, 0, count));
					count = reader.Read(rBuffer, 0, rBuffer.Length);
				}
				string responseMessageBody = responseMessageBodyBuffer.ToString();

				return new Response
				{
					StatusCode = statusCode,
					HeaderField = responseHeaderField,
					MessageBody = responseMessageBody
				};
			}
			catch (Exception e)
			{
				throw new PelroFenException("protocol communication error", e);
			}
			finally
			{
				// Each close has its own try, so one failure is logged without skipping the other
				// closes or replacing the exception already in flight.
				try
				{
					if (requestStream != null)
					{
						requestStream.Close();
					}
				}
				catch (Exception e)
				{
					log(e.ToString());
				}
				try
				{
					if (reader != null)
					{
						reader.Close();
					}
				}
				catch (Exception e)
				{
					log(e.ToString());
				}
				try
				{
					if (responseStream != null)
					{
						responseStream.Close();
					}
				}
				catch (Exception e)
				{
					log(e.ToString());
				}
				try
				{
					if (webResponse != null)
					{
						webResponse.Close();
					}
				}
				catch (Exception e)
				{
					log(e.ToString());
				}
			}
		}

		/// <summary>
		/// An existing PelroFenException is rethrown as it is, so nested helpers don't wrap it
		/// twice; any other exception is wrapped with msg.
		/// </summary>
		protected void throwPelroFenException(string msg, Exception ex)
		{
			if (ex is PelroFenException)
			{
				throw ex;
			}
			else
			{
				throw new PelroFenException(msg, ex);
			}
		}

		protected void log(string msg)
		{
			this.project.log(msg);
		}
	}
}
