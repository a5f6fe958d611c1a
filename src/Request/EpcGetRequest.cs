/*
 * Fetches a payment QR code created earlier, identified by its reference, in a chosen output
 * format and an optional resolution. The constructor requires the reference and the format.
 * addParameters sends both, plus resolution when it is set. execute reads back the stored payment
 * details, together with the reference and image, from the JSON reply.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    public class EpcGetRequest : PelroFenRequest
    {
        /// <summary>
        /// GIROCODEREFERENCE_REQ and GIROCODEREFERENCE_RES share one key, so the reference sent is
        /// also read back from the reply.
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
        /// Throws a plain Exception when girocodeReference or format is null, checking the
        /// reference first; resolution may be null.
        /// </summary>
        public EpcGetRequest(Project project, string girocodeReference, string format, int? resolution) : base(project)
        {
            if (girocodeReference == null)
            {
                throw new Exception("'reference' is a mandatory field");
            }
            if (format == null)
            {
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

        /// <summary>
        /// Always sends the reference and the format; resolution is appended only when it has a
        /// value, so resolution 300 becomes the entry resolution=300 and null sends nothing.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = GIROCODEREFERENCE_REQ, Value = girocodeReference });
            parameters.Add(new RequestEntry { Key = FORMAT_REQ, Value = format });
            if (resolution != null)
            {
                parameters.Add(new RequestEntry { Key = RESOLUTION_REQ, Value = resolution.ToString() });
            }
        }

        /// <summary>
        /// amount is read with JsonTools.getInt into an int? and the other ten values with
        /// getString. The first read that throws stops the rest, and its exception is rethrown as
        /// PelroFenException with the cause attached.
        /// </summary>
        public ObdeRix.PelroFen.Response.EpcGetResponse execute()
        {
            JObject response = this.executeRequest();
            int? amount;
            string currency, purposetext, paymentreference, purposecode, infotext, receiverName, receiverIban, receiverBic, reference, image;
            try
            {
                amount = JsonTools.getInt(response, AMOUNT_RES);
                currency = JsonTools.getString(response, CURRENCY_RES);
                purposetext = JsonTools.getString(response, PURPOSETEXT_RES);
                paymentreference = JsonTools.getString(response, PAYMENTREFERENCE_RES);
                purposecode = JsonTools.getString(response, PURPOSECODE_RES);
                infotext = JsonTools.getString(response, INFOTEXT_RES);
                receiverName = JsonTools.getString(response, RECEIVERNAME_RES);
                receiverIban = JsonTools.getString(response, RECEIVERIBAN_RES);
                receiverBic = JsonTools.getString(response, RECEIVERBIC_RES);
                reference = JsonTools.getString(response, GIROCODEREFERENCE_RES);
                image = JsonTools.getString(response, IMAGE_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.EpcGetResponse(amount, currency, purposetext, purposecode, paymentreference, infotext, receiverName, receiverIban, receiverBic, reference, image);
        }

        /// <summary>
        /// Returns only the fixed request name, with no field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("EpcGet");
            return result.ToString();
        }
    }
}
