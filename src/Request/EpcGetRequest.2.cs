/*
 * Fetches an existing EPC code by its girocode reference in a chosen format, optionally with a
 * resolution, and returns the stored payment data together with the image as an EpcGetResponse.
 * The constructor validates both mandatory values before storing anything. addParameters always
 * sends the reference and format, and sends resolution when it is set. execute reads eleven fields
 * from the returned JObject.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

/*
 * EPC get request.
 */

namespace ObdeRix.PelroFen.Request
{
    public class EpcGetRequest : PelroFenRequest
    {
        /// <summary>
        /// The request key and the response key share the spelling girocodereference.
        /// </summary>
        protected const string GIROCODEREFERENCE_REQ = "girocodereference";
        protected const string FORMAT_REQ = "format";
        protected const string RESOLUTION_REQ = "resolution";

        protected const string GIROCODEREFERENCE_RES = "girocodereference";
        protected const string IMAGE_RES = "image";
        protected const string AMOUNT_RES = "amount";
        protected const string CURRENCY_RES = "currency";
        protected const string PURPOSETEXT_RES = "purposetext";
        protected const string PAYMENTREFERENCE_RES = "paymentreference";
        protected const string PURPOSECODE_RES = "purposecode";
        protected const string INFOTEXT_RES = "infotext";
        protected const string RECEIVERNAME_RES = "receivername";
        protected const string RECEIVERIBAN_RES = "receiveriban";
        protected const string RECEIVERBIC_RES = "receiverbic";

        protected string girocodeReference;
        protected string format;
        protected int? resolution;

        /// <summary>
        /// Both checks run before any assignment, and girocodeReference is checked first; only null
        /// is rejected, so empty strings pass.
        /// </summary>
        public EpcGetRequest(Project project, string girocodeReference, string format, int? resolution) :
            base(project)
        {
            if (girocodeReference == null) {
                throw new Exception("'reference' is a mandatory field");
            }
            if (format == null) {
                throw new Exception("'format' is a mandatory field");
            }
            this.girocodeReference = girocodeReference;
            this.format = format;
            this.resolution = resolution;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getEpcGetUrl();
        }

        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = GIROCODEREFERENCE_REQ, Value = girocodeReference });
            parameters.Add(new RequestEntry { Key = FORMAT_REQ, Value = format });
            // A resolution of 300 is sent as "300"; null leaves the key out.
            if (resolution != null) {
                parameters.Add(new RequestEntry { Key = RESOLUTION_REQ, Value = resolution.ToString() });
            }
        }

        /// <summary>
        /// Reads all payment fields plus the reference and image from the response. Any parse
        /// failure becomes a PelroFenException.
        /// </summary>
        public EpcGetResponse execute()
        {
            // executeRequest returns the parsed JObject; only the field extraction below is
            // guarded.
            JObject response = executeRequest();

            // amount is the only numeric result; all other results are read as strings.
            int? amount;
            string currency, purposetext, purposecode, paymentreference, infotext, receiverName, receiverIban, receiverBic, girocodeReference, image;

            try {
                amount = JsonTools.getInt(response, AMOUNT_RES);
                currency = JsonTools.getString(response, CURRENCY_RES);
                purposetext = JsonTools.getString(response, PURPOSETEXT_RES);
                paymentreference = JsonTools.getString(response, PAYMENTREFERENCE_RES);
                purposecode = JsonTools.getString(response, PURPOSECODE_RES);
                infotext = JsonTools.getString(response, INFOTEXT_RES);
                receiverName = JsonTools.getString(response, RECEIVERNAME_RES);
                receiverIban = JsonTools.getString(response, RECEIVERIBAN_RES);
                receiverBic = JsonTools.getString(response, RECEIVERBIC_RES);
                girocodeReference = JsonTools.getString(response, GIROCODEREFERENCE_RES);
                image = JsonTools.getString(response, IMAGE_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // The response constructor takes purposecode before paymentreference, the reverse of
            // the read order above. The argument position, not the read order, decides which value
            // lands in which response field.
            return new EpcGetResponse(amount, currency, purposetext, purposecode, paymentreference, infotext, receiverName,
                receiverIban, receiverBic, girocodeReference, image);
        }

        /// <summary>
        /// Returns only the fixed request name.
        /// </summary>
        public override String ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append("EpcGet");
            return sb.ToString();
        }
    }
}
