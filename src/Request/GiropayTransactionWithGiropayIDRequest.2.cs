using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// giropay with ID-Check
    /// In addition to the BlwConnect and signature you need, the BIC (SWIFT bank identification code = 8 or 11 characters identification code) of the account from which the payment shall be triggered. This information you get via a server-to-server communication – please see the relevant chapter in the interface documentation.
    /// </summary>
    public class GiropayTransactionWithGiropayIDRequest : PelroFenRequest
    {
        /// <summary>
        /// Transaction ID assigned by the merchant. It has to be unique for each transaction.<br/>
        /// Used characters: (a-z),(A-Z) and (0-9)
        /// </summary>
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";

        /// <summary>
        /// Amount (in minor currency unit e.g. cent)
        /// </summary>
        protected const string AMOUNT_REQ = "amount";

        /// <summary>
        /// Currency code (ISO Code i.e. EUR)
        /// </summary>
        protected const string CURRENCY_REQ = "currency";

        /// <summary>
        /// Transaction description i.e. Invoice Nr. 11223344<br/>
        /// Used characters: (a-z),(A-Z), (0-9) and /-?:().+,space<br/>
        /// Normally on bank account statements this is the reference.
        /// </summary>
        protected const string PURPOSE_REQ = "purpose";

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
        protected int amount;
        protected string currency;
        protected string purpose;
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
        /// Combines the transaction and ID-check fields. merchantTxId, currency, purpose, bic,
        /// urlRedirect and urlNotify must not be null. amount is in minor units and is not
        /// range-checked.
        /// </summary>
        public GiropayTransactionWithGiropayIDRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string bic, string iban, string info1Label, string info2Label, string info3Label, string info4Label, string info5Label, string info1Text, string info2Text, string info3Text, string info4Text, string info5Text, string urlRedirect, string urlNotify)
            : base(project)
        {
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null)
            {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;
            if (purpose == null)
            {
                throw new Exception("'purpose' is a mandatory field");
            }
            this.purpose = purpose;
            // The BIC is required here because the payment is started at that bank, whereas iban
            // is optional.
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
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropayTransactionWithGiropayIDUrl();
        }

        /// <summary>
        /// Keys go out in this fixed order. Mandatory fields are always sent, and each optional one
        /// is sent only when not null, with each info label followed by its text.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            // The value is written with int.ToString() in the current culture, so 1999 is sent as
            // the string "1999".
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            parameters.Add(new RequestEntry { Key = BIC_REQ, Value = bic });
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
        /// Reads reference and redirect. Errors while reading are wrapped in a
        /// PelroFenException, but errors from executeRequest are not.
        /// </summary>
        public Response.GiropayTransactionWithGiropayIDResponse execute()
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
            return new Response.GiropayTransactionWithGiropayIDResponse(reference, redirect);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GiropayTransactionWithGiropayID");
            return sb.ToString();
        }
    }
}
