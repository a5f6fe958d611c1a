/*
 * Asks the payment service to create a payment QR code from payment details and returns the code's
 * reference and image. Only format is required by the constructor; every other detail is optional
 * and is sent only when not null. getRequestUrl and addParameters give the base request class the
 * endpoint and the entry list. execute calls executeRequest and reads the JSON reply into an
 * EpcCreateResponse.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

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
        /// Unlike the transaction requests, amount and resolution are nullable here, so a code can
        /// be requested with no amount; a null value leaves its entry out.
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
        /// Stores every argument as given and throws a plain Exception only when format is null; no
        /// value such as an IBAN or BIC is checked for form or length, and empty strings are
        /// accepted.
        /// </summary>
        public EpcCreateRequest(Project project, int? amount, string currency, string purposetext,
            string paymentreference, string purposecode, string infotext, string receiverName,
            string receiverIban, string receiverBic, string format, int? resolution) : base(project)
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
            if (format == null)
            {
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
        /// Appends each optional field only when it is not null and appends format every time.
        /// Example: amount 250, currency EUR, a format value and everything else null give three
        /// entries, in the order amount, currency, format.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            if (amount != null)
            {
                parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            }
            if (currency != null)
            {
                parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            }
            if (purposetext != null)
            {
                parameters.Add(new RequestEntry { Key = PURPOSETEXT_REQ, Value = purposetext });
            }
            if (paymentreference != null)
            {
                parameters.Add(new RequestEntry { Key = PAYMENTREFERENCE_REQ, Value = paymentreference });
            }
            if (purposecode != null)
            {
                parameters.Add(new RequestEntry { Key = PURPOSECODE_REQ, Value = purposecode });
            }
            if (infotext != null)
            {
                parameters.Add(new RequestEntry { Key = INFOTEXT_REQ, Value = infotext });
            }
            if (receiverName != null)
            {
                parameters.Add(new RequestEntry { Key = RECEIVERNAME_REQ, Value = receiverName });
            }
            if (receiverIban != null)
            {
                parameters.Add(new RequestEntry { Key = RECEIVERIBAN_REQ, Value = receiverIban });
            }
            if (receiverBic != null)
            {
                parameters.Add(new RequestEntry { Key = RECEIVERBIC_REQ, Value = receiverBic });
            }
            // Sent without a check because the constructor has already rejected a null format.
            parameters.Add(new RequestEntry { Key = FORMAT_REQ, Value = format });
            if (resolution != null)
            {
                parameters.Add(new RequestEntry { Key = RESOLUTION_REQ, Value = resolution.ToString() });
            }
        }

        /// <summary>
        /// Reads the reference under the girocodereference key and the image under the image key.
        /// Any exception during that reading becomes a PelroFenException, while failures inside
        /// executeRequest pass through unwrapped.
        /// </summary>
        public ObdeRix.PelroFen.Response.EpcCreateResponse execute()
        {
            JObject response = this.executeRequest();
            // Declared without initial values because every path either assigns both in the try or
            // leaves by throwing, which satisfies definite assignment.
            string reference, image;
            try
            {
                reference = JsonTools.getString(response, GIROCODEREFERENCE_RES);
                image = JsonTools.getString(response, IMAGE_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new ObdeRix.PelroFen.Response.EpcCreateResponse(reference, image);
        }

        /// <summary>
        /// Returns only the fixed request name, with no field values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("EpcCreate");
            return result.ToString();
        }
    }
}
