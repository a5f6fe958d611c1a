using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Request that starts a giropay identity check for a payer at the bank given by its BIC. It
    /// sends no amount or currency, and its answer carries only the platform reference and the link
    /// to send the payer to.
    /// </summary>
    public class GiropayIDCheckRequest : PelroFenRequest
    {
        /// <summary>
        /// Transaction ID assigned by the merchant. It has to be unique for each transaction.<br/>
        /// Used characters: (a-z),(A-Z) and (0-9)
        /// </summary>
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";

        /// <summary>
        /// BIC of the issuing bank institute
        /// </summary>
        protected const string BIC_REQ = "bic";

        /// <summary>
        /// IBAN of sender account (prospective event)
        /// </summary>
        protected const string IBAN_REQ = "iban";

        /// <summary>
        /// Label of Information field  (1) [not visible in giropay-App(mobile payment)], `null´ = default:<br/>
        /// -Kundennummer- for German version<br/>
        /// -Customer ID- for English version<br/>
        /// Used characters: (a-z),(A-Z), (0-9) and /-?:().+
        /// </summary>
        protected const string INFO_1_LABEL_REQ = "info1Label";

        /// <summary>
        /// Label of Information field  (2) [not visible in giropay-App(mobile payment)], `null´ = default:<br/>
        /// -Bestellnummer- for German version<br/>
        /// -Order ID- for English version<br/>
        /// Used characters: (a-z),(A-Z), (0-9) and /-?:().+
        /// </summary>
        protected const string INFO_2_LABEL_REQ = "info2Label";

        /// <summary>
        /// Label of Information field (3) [not visible in giropay-App(mobile payment)], `null´ = default:<br/>
        /// -Rechnungsnummer- for German version<br/>
        /// -Invoice ID- for English version<br/>
        /// Used characters: (a-z),(A-Z), (0-9) and /-?:().+
        /// </summary>
        protected const string INFO_3_LABEL_REQ = "info3Label";

        /// <summary>
        /// Label of Information field (4) [not visible in giropay-App(mobile payment)], `null´ = default:<br/>
        /// -Vrg-Nummer- for German version<br/>
        /// -Account No.- for English version<br/>
        /// Used characters: (a-z),(A-Z), (0-9) and /-?:().+
        /// </summary>
        protected const string INFO_4_LABEL_REQ = "info4Label";

        /// <summary>
        /// Label of Information field (5) [not visible in giropay-App(mobile payment)], `null´ = default:<br/>
        /// -Info- for German version<br/>
        /// -Info- for English version<br/>
        /// Used characters: (a-z),(A-Z), (0-9) and /-?:().+
        /// </summary>
        protected const string INFO_5_LABEL_REQ = "info5Label";

        /// <summary>
        /// Text of Information field (1) [not visible in giropay-App(mobile payment)]
        /// </summary>
        protected const string INFO_1_TEXT_REQ = "info1Text";

        /// <summary>
        /// Text of Information field (2) [not visible in giropay-App(mobile payment)]
        /// </summary>
        protected const string INFO_2_TEXT_REQ = "info2Text";

        /// <summary>
        /// Text of Information field (3) [not visible in giropay-App(mobile payment)]
        /// </summary>
        protected const string INFO_3_TEXT_REQ = "info3Text";

        /// <summary>
        /// Text of Information field (4) [not visible in giropay-App(mobile payment)]
        /// </summary>
        protected const string INFO_4_TEXT_REQ = "info4Text";

        /// <summary>
        /// Text of Information field (5) [not visible in giropay-App(mobile payment)]
        /// </summary>
        protected const string INFO_5_TEXT_REQ = "info5Text";

        /// <summary>
        /// Backlink URL for redirection to the shop (verification status or error message)
        /// </summary>
        protected const string URL_REDIRECT_REQ = "urlRedirect";

        /// <summary>
        /// Direct URL for notification of transaction status changes (optional)
        /// </summary>
        protected const string URL_NOTIFY_REQ = "urlNotify";

        /// <summary>
        /// Transaction ID assigned by the payment platform
        /// </summary>
        protected const string REFERENCE_RES = "reference";

        /// <summary>
        /// Backlink URL from PelroFen platform
        /// </summary>
        protected const string REDIRECT_RES = "redirect";

        protected string merchantTxId;
        protected string bic;
        protected string iban;
        protected string info1Label;
        protected string info2Label;
        protected string info3Label;
        protected string info4Label;
        protected string info5Label;
        protected string info1Text;
        protected string info2Text;
        protected string info3Text;
        protected string info4Text;
        protected string info5Text;
        protected string urlRedirect;
        protected string urlNotify;

        /// <summary>
        /// merchantTxId, bic, urlRedirect and urlNotify must not be null, and an exception is
        /// thrown for the first null one in that order. The other fields may be null and are then
        /// left out of the request. Empty strings pass the checks unchanged.
        /// </summary>
        public GiropayIDCheckRequest(Project project, string merchantTxId, string bic, string iban, string info1Label, string info2Label, string info3Label, string info4Label, string info5Label, string info1Text, string info2Text, string info3Text, string info4Text, string info5Text, string urlRedirect, string urlNotify)
            : base(project)
        {
            // Only null is refused here, so a value with characters outside (a-z),(A-Z) and (0-9)
            // is passed on as it is.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            if (bic == null)
            {
                throw new Exception("'bic' is a mandatory field");
            }
            this.bic = bic;
            this.iban = iban;
            this.info1Label = info1Label;
            this.info2Label = info2Label;
            this.info3Label = info3Label;
            this.info4Label = info4Label;
            this.info5Label = info5Label;
            this.info1Text = info1Text;
            this.info2Text = info2Text;
            this.info3Text = info3Text;
            this.info4Text = info4Text;
            this.info5Text = info5Text;
            // urlNotify is refused when null, even though its key is documented as optional.
            if (urlRedirect == null)
            {
                throw new Exception("'urlRedirect' is a mandatory field");
            }
            this.urlRedirect = urlRedirect;
            if (urlNotify == null)
            {
                throw new Exception("'urlNotify' is a mandatory field");
            }
            this.urlNotify = urlNotify;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropayIDCheckUrl();
        }

        /// <summary>
        /// Mandatory keys are always added and optional ones only when not null, so an unset field
        /// never reaches the platform as an empty value. Each info label is followed by its text,
        /// so the keys go out in the order 1 to 5, not all labels first.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry { Key = BIC_REQ, Value = bic });
            // With no IBAN the key is left out completely rather than sent empty.
            if (iban != null)
            {
                parameters.Add(new RequestEntry { Key = IBAN_REQ, Value = iban });
            }
            if (info1Label != null)
            {
                parameters.Add(new RequestEntry { Key = INFO_1_LABEL_REQ, Value = info1Label });
            }
            if (info1Text != null)
            {
                parameters.Add(new RequestEntry { Key = INFO_1_TEXT_REQ, Value = info1Text });
            }
            if (info2Label != null)
            {
                parameters.Add(new RequestEntry { Key = INFO_2_LABEL_REQ, Value = info2Label });
            }
            if (info2Text != null)
            {
                parameters.Add(new RequestEntry { Key = INFO_2_TEXT_REQ, Value = info2Text });
            }
            if (info3Label != null)
            {
                parameters.Add(new RequestEntry { Key = INFO_3_LABEL_REQ, Value = info3Label });
            }
            if (info3Text != null)
            {
                parameters.Add(new RequestEntry { Key = INFO_3_TEXT_REQ, Value = info3Text });
            }
            if (info4Label != null)
            {
                parameters.Add(new RequestEntry { Key = INFO_4_LABEL_REQ, Value = info4Label });
            }
            if (info4Text != null)
            {
                parameters.Add(new RequestEntry { Key = INFO_4_TEXT_REQ, Value = info4Text });
            }
            if (info5Label != null)
            {
                parameters.Add(new RequestEntry { Key = INFO_5_LABEL_REQ, Value = info5Label });
            }
            if (info5Text != null)
            {
                parameters.Add(new RequestEntry { Key = INFO_5_TEXT_REQ, Value = info5Text });
            }
            parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
        }

        /// <summary>
        /// Any failure while reading reference or redirect from the answer is wrapped in a
        /// PelroFenException with the original as inner exception. Exceptions from
        /// executeRequest itself are outside this try and are not wrapped here.
        /// </summary>
        public Response.GiropayIDCheckResponse execute()
        {
            Newtonsoft.Json.Linq.JObject jsonResponse = executeRequest();

            string reference = null;
            string redirect = null;
            try
            {
                reference = JsonTools.getString(jsonResponse, REFERENCE_RES);
                redirect = JsonTools.getString(jsonResponse, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new Response.GiropayIDCheckResponse(reference, redirect);
        }

        /// <summary>
        /// Returns only the request type name, so no merchant or payer data ends up in logs.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GiropayIDCheck");
            return sb.ToString();
        }
    }
}
