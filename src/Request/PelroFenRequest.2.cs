/*
 * Shared code for every gateway request: subclasses supply the target URL and their own
 * parameters, and this class builds the form body, signs it, posts it and verifies the reply. The
 * call path is executeRequest, prepareRequestAndGetResponse, getRequestParameters (merchantId,
 * projectId, then addParameters) and doPostRequest. After that come JSON parsing, an rc check and
 * a response hash check. Both the outgoing hash and the response check go through project.getHash,
 * and each request and response pair is logged through the project, also when the POST fails.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Net.Cache;

namespace ObdeRix.PelroFen.Request
{
    public abstract class PelroFenRequest
    {
        /// <summary>
        /// request key merchantId (mandatory)
        /// </summary>
        protected const String MERCHANT_ID_REQ = "merchantId";

        /// <summary>
        /// request key projectId (mandatory)
        /// </summary>
        protected const String PROJECT_ID_REQ = "projectId";

        /// <summary>
        /// request and response key hash (mandatory)
        /// </summary>
        protected const String HASH = "hash";

        /// <summary>
        /// request key sourceId (mandatory)
        /// </summary>
        protected const String SOURCE_ID = "sourceId";

        /// <summary>
        /// request value sourceId value (mandatory)
        /// </summary>
        protected const String SOURCE_ID_VALUE = ".NET";

        /// <summary>
        /// header field name for response hash (mandatory)
        /// </summary>
        protected const String RESPONSE_HASH_HEADER = "hash";

        /// <summary>
        /// response key rc (mandatory)
        /// </summary>
        protected const String RESPONSE_RC = "rc";

        /// <summary>
        /// response key msg (mandatory)
        /// </summary>
        protected const String RESPONSE_MSG = "msg";

        /// <summary>
        /// Supplies the ids, hashing and logging for every step below.
        /// </summary>
        protected Project project;
        /// <summary>
        /// When set through setOtherUrl, this replaces the provider URL for both the POST and the
        /// log line.
        /// </summary>
        protected String otherUrl;

        public PelroFenRequest(Project project)
        {
            this.project = project;
        }

        protected abstract void addParameters(List<RequestEntry> parameters);

        protected abstract String getRequestUrl();

        public Project getProject()
        {
            return project;
        }

        public void setOtherUrl(String otherUrl)
        {
            this.otherUrl = otherUrl;
        }

        protected String getActualRequestUrl()
        {
            if (otherUrl != null)
            {
                return otherUrl;
            }
            return getRequestUrl();
        }

        /// <summary>
        /// result collection will be ordererd like specified here.
        /// </summary>
        /// <returns> ordered result collection </returns>
        protected RequestEntry[] getRequestParameters()
        {
            // merchantId and projectId always come first, so their values start every hash seed.
            // The subclass then appends its own entries in the order it chooses.
            List<RequestEntry> parameters = new List<RequestEntry>();
            parameters.Add(new RequestEntry { Key = MERCHANT_ID_REQ, Value = Convert.ToString(getProject().getMerchant().getId()) });
            parameters.Add(new RequestEntry { Key = PROJECT_ID_REQ, Value = Convert.ToString(getProject().getId()) });
            addParameters(parameters);
            return parameters.ToArray();
        }

        /// <exception cref="PelroFenProtocolException"></exception>
        /// <exception cref="PelroFenException"></exception>
        protected JObject executeRequest()
        {
            JObject json = null;
            int rc = 0;
            String msg = null;
            Response response = prepareRequestAndGetResponse();
            try
            {
                // An unparsable body or missing rc/msg is wrapped, but a PelroFenException
                // already raised passes through unchanged.
                json = JObject.Parse(response.MessageBody);
                // rc and msg must both be present. A missing rc or one such as "abc" fails here
                // and becomes a PelroFenException.
                rc = JsonTools.getMandInt(json, RESPONSE_RC);
                msg = JsonTools.getMandString(json, RESPONSE_MSG);
            }
            catch (Exception ex)
            {
                // throwPelroFenException always throws, so execution never continues past this
                // catch with an unparsed json.
                throwPelroFenException("Error executing request", ex);
            }
            // rc is checked before the hash, so a non-OK reply raises PelroFenProtocolException
            // with the server's rc and msg even if its hash header is missing or wrong.
            if (!isRCOK(rc))
            {
                throw new PelroFenProtocolException(rc, msg);
            }
            String responseHash = response.HeaderField;
            if (responseHash == null)
            {
                throw new PelroFenException("missing response '" + RESPONSE_HASH_HEADER + "' header field");
            }
            // The hash is recomputed over the exact raw body string, not the parsed JSON, and
            // compared ignoring case, so "AB12" matches "ab12".
            String myHash = project.getHash(response.MessageBody);
            if (!(String.Equals(responseHash, myHash, StringComparison.OrdinalIgnoreCase)))
            {
                throw new PelroFenException("Error response hash mismatch");
            }
            return json;
        }

        /// <summary>
        /// Virtual so a subclass can accept further return codes. By default only ErrorNumbers.OK
        /// passes.
        /// </summary>
        protected virtual bool isRCOK(int rc)
        {
            if (rc == ErrorNumbers.OK)
            {
                return true;
            }
            return false;
        }

        protected Response prepareRequestAndGetResponse()
        {
            String requestMessageBody = null;
            try
            {
                RequestEntry[] parameters = getRequestParameters();
                StringBuilder requestData = new StringBuilder();
                StringBuilder hashSeed = new StringBuilder();
                foreach (RequestEntry parameter in parameters)
                {
                    // A separator goes before every entry except the first, giving e.g.
                    // merchantId=1000&projectId=20&bic=X.
                    if (requestData.Length != 0)
                    {
                        requestData.Append("&");
                    }
                    requestData.Append(HttpUtility.UrlEncode(parameter.Key, Encoding.UTF8));
                    requestData.Append("=");
                    requestData.Append(HttpUtility.UrlEncode(parameter.Value, Encoding.UTF8));
                    // The raw, unencoded values are concatenated with no keys and no separator,
                    // e.g. merchantId 1000, projectId 20 and bic X give the seed "100020X". A null
                    // value adds nothing to the seed.
                    hashSeed.Append(parameter.Value);
                }
                // sourceId and hash are appended after all entries and never join the hash seed.
                // The leading & relies on at least one entry, which merchantId and projectId
                // provide.
                requestData.Append("&");
                requestData.Append(HttpUtility.UrlEncode(SOURCE_ID, Encoding.UTF8));
                requestData.Append("=");
                requestData.Append(HttpUtility.UrlEncode(SOURCE_ID_VALUE, Encoding.UTF8));
                requestData.Append("&");
                requestData.Append(HttpUtility.UrlEncode(HASH, Encoding.UTF8));
                requestData.Append("=");
                requestData.Append(HttpUtility.UrlEncode(project.getHash(hashSeed.ToString()), Encoding.UTF8));
                requestMessageBody = requestData.ToString();
            }
            catch (Exception ex)
            {
                // A preparation error throws before anything is sent, so no log line is written
                // for it.
                throwPelroFenException("Error preparing request", ex);
            }

            Response response = null;
            try
            {
                response = doPostRequest(getActualRequestUrl(), requestMessageBody, RESPONSE_HASH_HEADER);
            }
            finally
            {
                // Logging in finally records the request even when the POST throws. In that case
                // response is still null and the log shows [No Response].
                log(requestMessageBody, response);
            }
            return response;
        }

        /// <summary>
        /// Builds two bracketed lines tagged with the subclass ToString name, e.g.
        /// "[EpsSenderInfo-Request],URL:[...],Body:[...]". The logged body includes every parameter
        /// and the request hash.
        /// </summary>
        protected void log(String requestMessageBody, Response response)
        {
            StringBuilder msg = new StringBuilder();
            msg.Append("[");
            msg.Append(ToString());
            msg.Append("-Request],");
            msg.Append("URL:[");
            msg.Append(getActualRequestUrl());
            msg.Append("],");
            msg.Append("Body:[");
            msg.Append(requestMessageBody);
            msg.Append("]\r\n");
            msg.Append("[");
            msg.Append(ToString());
            msg.Append("-Response],");
            if (response != null)
            {
                msg.Append("Hash:[");
                msg.Append(response.HeaderField);
                msg.Append("],");
                msg.Append("Body:[");
                msg.Append(response.MessageBody);
                msg.Append("]");
            }
            else
            {
                msg.Append("[No Response]");
            }
            log(msg.ToString());
        }

        /// <exception cref="PelroFenException"></exception>
        protected Response doPostRequest(String gcurl, String messageBody, String responseHeaderFieldName)
        {
            Stream requestStream = null;
            WebResponse wrsp = null;
            Stream rspStream = null;
            StreamReader streamReader = null;
            try
            {
                // The cast to HttpWebResponse below requires an http or https URL; any other
                // scheme fails that cast and is wrapped by the catch.
                WebRequest request = WebRequest.Create(gcurl);
                request.Method = "POST";
                // NoCacheNoStore makes each call go to the server instead of being answered from a
                // cache.
                HttpRequestCachePolicy policy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                request.CachePolicy = policy;
                byte[] bytes = Encoding.UTF8.GetBytes(messageBody);
                request.ContentType = "application/x-www-form-urlencoded; charset: UTF-8";
                request.ContentLength = bytes.Length;
                requestStream = request.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                // For a non-success HTTP status, GetResponse throws a WebException, which the
                // catch wraps. Only successful replies become a Response.
                wrsp = request.GetResponse();
                int statusCode = (int)((HttpWebResponse)wrsp).StatusCode;
                String headerField = ((HttpWebResponse)wrsp).GetResponseHeader(responseHeaderFieldName);
                rspStream = wrsp.GetResponseStream();
                streamReader = new StreamReader(rspStream, Encoding.UTF8);
                StringBuilder responseMessageBody = new StringBuilder();
                // The body is decoded as UTF-8 and read in chunks of up to 256 chars until Read
                // returns 0.
                Char[] readBytes = new Char[256];
                int count = streamReader.Read(readBytes, 0, 256);
                while (count > 0)
                {
                    String chunkstring = new String(readBytes, 0, count);
                    responseMessageBody.Append(chunkstring);
                    count = streamReader.Read(readBytes, 0, 256);
                }
                String messageBody2 = responseMessageBody.ToString();
                return new Response { StatusCode = statusCode, HeaderField = headerField, MessageBody = messageBody2 };
            }
            catch (Exception ex)
            {
                // prepareRequestAndGetResponse has no catch around this call, so callers receive
                // this exception unchanged.
                throw new PelroFenException("protocol communication error", ex);
            }
            finally
            {
                // Each resource is closed in its own try, so one failing Close does not skip the
                // rest, and such failures are only logged. The reader is closed before the stream
                // it wraps, and the response last.
                try
                {
                    if (requestStream != null)
                    {
                        requestStream.Close();
                    }
                }
                catch (Exception ex)
                {
                    log(ex.ToString());
                }
                try
                {
                    if (streamReader != null)
                    {
                        streamReader.Close();
                    }
                }
                catch (Exception ex)
                {
                    log(ex.ToString());
                }
                try
                {
                    if (rspStream != null)
                    {
                        rspStream.Close();
                    }
                }
                catch (Exception ex)
                {
                    log(ex.ToString());
                }
                try
                {
                    if (wrsp != null)
                    {
                        wrsp.Close();
                    }
                }
                catch (Exception ex)
                {
                    log(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Keeps an existing PelroFenException as it is instead of wrapping it a second time.
        /// </summary>
        protected void throwPelroFenException(String msg, Exception ex)
        {
            // Used by both catch blocks that wrap other errors, so a PelroFenException raised
            // deeper down keeps its own message.
            if (ex is PelroFenException)
            {
                throw (PelroFenException)ex;
            }
            throw new PelroFenException(msg, ex);
        }

        protected void log(String msg)
        {
            project.log(msg);
        }

        /// <summary>
        /// Entries stay in insertion order, and the List keeps duplicates, so an entry added twice
        /// is sent and hashed twice.
        /// </summary>
        protected class RequestEntry
        {
            public String Key { get; set; }
            public String Value { get; set; }
        }

        /// <summary>
        /// StatusCode is recorded, but executeRequest decides only on rc and the hash header.
        /// </summary>
        protected class Response
        {
            public int StatusCode { get; set; }
            public String HeaderField { get; set; }
            public String MessageBody { get; set; }
        }

        protected abstract class JsonTools
        {
            /// <exception cref="Exception"></exception>
            public static int? getInt(JObject jsonObject, String name)
            {
                // An absent key and a JSON null both return null. An out-of-range integer or a
                // non-numeric string throws during conversion, and floats, booleans, arrays or
                // objects throw the invalid-type exception.
                int? result = null;
                JToken codeObj = jsonObject.GetValue(name);
                if (codeObj != null)
                {
                    if (codeObj.Type == JTokenType.Integer)
                    {
                        result = ((JValue)codeObj).Value<int>();
                    }
                    else if (codeObj.Type == JTokenType.String)
                    {
                        result = int.Parse(((JValue)codeObj).Value<String>());
                    }
                    else if (codeObj.Type == JTokenType.Null)
                    {
                        result = null;
                    }
                    else
                    {
                        throw new Exception("invalid json value type '" + name + "'");
                    }
                }
                return result;
            }

            /// <exception cref="Exception"></exception>
            public static int getMandInt(JObject jsonObject, String name)
            {
                // Turns null from getInt, whether from an absent key or a JSON null, into an
                // exception. An rc of 0 is returned as 0, but a missing rc fails.
                int? result = getInt(jsonObject, name);
                if (result == null)
                {
                    throw new Exception("missing mandatory json value '" + name + "'");
                }
                return (int)result;
            }

            /// <exception cref="Exception"></exception>
            public static String getString(JObject jsonObject, String name)
            {
                // A JSON integer is returned as its decimal text, e.g. 42 becomes "42". An absent
                // key or JSON null gives null, and other types throw.
                String result = null;
                JToken valueObj = jsonObject.GetValue(name);
                if (valueObj != null)
                {
                    if (valueObj.Type == JTokenType.String)
                    {
                        result = ((JValue)valueObj).Value<String>();
                    }
                    else if (valueObj.Type == JTokenType.Integer)
                    {
                        result = ((JValue)valueObj).Value<int>().ToString();
                    }
                    else if (valueObj.Type == JTokenType.Null)
                    {
                        result = null;
                    }
                    else
                    {
                        throw new Exception("invalid json value type'" + name + "'");
                    }
                }
                return result;
            }

            /// <exception cref="Exception"></exception>
            public static String getMandString(JObject jsonObject, String name)
            {
                // An empty string passes; only null fails.
                String result = getString(jsonObject, name);
                if (result == null)
                {
                    throw new Exception("missing mandatory json value '" + name + "'");
                }
                return result;
            }
        }
    }
}
