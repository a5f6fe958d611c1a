/*
 * Asks the service to create an EPC payment code and returns its reference and image as an
 * EpcCreateResponse. Every payment field is optional and only format is required, so the
 * constructor checks just that value. addParameters sends each other value only when it is not
 * null, and execute reads girocodereference and image from the JObject returned by executeRequest.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

/*
 * EPC create request.
 */

namespace ObdeRix.PelroFen.Request
{
    public class EpcCreateRequest : PelroFenRequest
    {
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSETEXT_REQ = "purposetext";
        protected const string PAYMENTREFERENCE_REQ = "paymentreference";
        protected const string PURPOSECODE_REQ = "purposecode";
        protected const string INFOTEXT_REQ = "infotext";
        protected const string RECEIVERNAME_REQ = "receivername";
        protected const string RECEIVERIBAN_REQ = "receiveriban";
        protected const string RECEIVERBIC_REQ = "receiverbic";
        protected const string FORMAT_REQ = "format";
        protected const string RESOLUTION_REQ = "resolution";

        protected const string GIROCODEREFERENCE_RES = "girocodereference";
        protected const string IMAGE_RES = "image";

        /// <summary>
        /// amount and resolution are int? so that null can mean "leave out"; a value of 0 is still
        /// sent as "0".
        /// </summary>
        protected int? amount;
        protected string currency;
        protected string purposetext;
        protected string paymentreference;
        protected string purposecode;
        protected string infotext;
        protected string receiverName;
        protected string receiverIban;
        protected string receiverBic;
        protected string format;
        protected int? resolution;

        /// <summary>
        /// format is the only value checked, and only for null, so an empty format string is
        /// accepted; every other value may be null and is then omitted.
        /// </summary>
        public EpcCreateRequest(Project project, int? amount, string currency, string purposetext, string paymentreference, string purposecode,
            string infotext, string receiverName, String receiverIban, String receiverBic, string format, int? resolution) :
            base(project)
        {
            this.amount = amount;
            this.currency = currency;
            this.purposetext = purposetext;
            this.paymentreference = paymentreference;
            this.purposecode = purposecode;
            this.infotext = infotext;
            this.receiverName = receiverName;
            this.receiverIban = receiverIban;
            this.receiverBic = receiverBic;
            if (format == null) {
                throw new Exception("'format' is a mandatory field");
            }
            this.format = format;
            this.resolution = resolution;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getEpcCreateUrl();
        }

        /// <summary>
        /// The request keys are all lower-case spellings, so receiverName is sent under
        /// "receivername" and receiverIban under "receiveriban".
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            if (amount != null) {
                // An amount of 1999 goes out as "1999"; a null amount leaves the key out entirely
                // rather than sending an empty value.
                parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            }
            if (currency != null) {
                parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            }
            if (purposetext != null) {
                parameters.Add(new RequestEntry { Key = PURPOSETEXT_REQ, Value = purposetext });
            }
            if (paymentreference != null) {
                parameters.Add(new RequestEntry { Key = PAYMENTREFERENCE_REQ, Value = paymentreference });
            }
            if (purposecode != null) {
                parameters.Add(new RequestEntry { Key = PURPOSECODE_REQ, Value = purposecode });
            }
            if (infotext != null) {
                parameters.Add(new RequestEntry { Key = INFOTEXT_REQ, Value = infotext });
            }
            if (receiverName != null) {
                parameters.Add(new RequestEntry { Key = RECEIVERNAME_REQ, Value = receiverName });
            }
            if (receiverIban != null) {
                parameters.Add(new RequestEntry { Key = RECEIVERIBAN_REQ, Value = receiverIban });
            }
            if (receiverBic != null) {
                parameters.Add(new RequestEntry { Key = RECEIVERBIC_REQ, Value = receiverBic });
            }
            // format is the only unconditional entry; it sits between receiverbic and resolution
            // in the list.
            parameters.Add(new RequestEntry { Key = FORMAT_REQ, Value = format });
            if (resolution != null) {
                parameters.Add(new RequestEntry { Key = RESOLUTION_REQ, Value = resolution.ToString() });
            }
        }

        public EpcCreateResponse execute()
        {
            JObject response = executeRequest();

            // Both locals are assigned inside the try block; the catch always throws, so they are
            // definitely assigned at the return.
            string girocodeReference, image;

            try {
                girocodeReference = JsonTools.getString(response, GIROCODEREFERENCE_RES);
                image = JsonTools.getString(response, IMAGE_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // The positional order girocodeReference, image matches the EpcCreateResponse
            // constructor.
            return new EpcCreateResponse(girocodeReference, image);
        }

        /// <summary>
        /// Returns the fixed request name only.
        /// </summary>
        public override String ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append("EpcCreate");
            return sb.ToString();
        }
    }
}
