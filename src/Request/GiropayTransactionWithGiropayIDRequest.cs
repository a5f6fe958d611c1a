/*
 * Starts a giropay payment in which the shopper's bank is given directly: BIC is mandatory and
 * IBAN is optional. The constructor rejects null for merchantTxId, currency, purpose, bic,
 * urlRedirect and urlNotify, and stores the rest, including five optional label/text pairs.
 * addParameters emits the mandatory entries unconditionally and each optional one only when it is
 * non-null. execute reads a reference and a redirect value from the reply into a
 * GiropayTransactionWithGiropayIDResponse.
 */
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObdeRix.PelroFen.Request
{
	public class GiropayTransactionWithGiropayIDRequest : PelroFenRequest
	{
        /**
         * unique merchant transaction id
         * 
         * Minlength: 1
         * Maxlength: 50
         * Characters: 0-9a-zA-Z:#@=\.\-_\/
         * Whitespace are NOT allowed!!!
         * Must be unique per transaction!!!
         */
        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";

        /**
         * amount in cents, e.g. 20 would represent 0.20 EUR
         * 
         * Negative numbers are NOT allowed!!!
         */
        protected const string AMOUNT_REQ = "amount";

        /**
         * currency, e.g. EUR
         * 
         * 3 lower case letter are NOT allowed!!!
         */
        protected const string CURRENCY_REQ = "currency";

        /**
         * provide a custom field to store your own additional information, e.g. order number or else
         * 
         * Minlength: 1
         * Maxlength: 100
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string PURPOSE_REQ = "purpose";

        /**
         * bic
         * 
         * Minlength: 4
         * Maxlength: 11
         * Characters: 0-9a-zA-Z
         */
        protected const string BIC_REQ = "bic";

        /**
         * (optional)
         * iban
         * 
         * Minlength: 15
         * Maxlength: 32
         * Characters: 0-9a-zA-Z
         */
        protected const string IBAN_REQ = "iban";


        /**
         * (optional)
         * batch info custom field
         * 
         * Minlength: 1
         * Maxlength: 35
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string INFO_1_LABEL_REQ = "info1Label";
        /// <summary>
        /// The keys for pairs 2 to 5 work like the first: each label key is sent together with the
        /// matching infoNText key, and only when its value is non-null.
        /// </summary>
        protected const string INFO_2_LABEL_REQ = "info2Label";
        protected const string INFO_3_LABEL_REQ = "info3Label";
        protected const string INFO_4_LABEL_REQ = "info4Label";
        protected const string INFO_5_LABEL_REQ = "info5Label";


        /**
         * (optional)
         * batch info custom value/content for custom field
         *  
         * Minlength: 1
         * Maxlength: 27
         * Characters: 0-9a-zA-Z:#@=\.\-_\/ WHITESPACE UMLAUTE äüöß
         */
        protected const string INFO_1_TEXT_REQ = "info1Text";
        /// <summary>
        /// Text keys 2 to 5. Each is added directly after its matching label key in addParameters.
        /// </summary>
        protected const string INFO_2_TEXT_REQ = "info2Text";
        protected const string INFO_3_TEXT_REQ = "info3Text";
        protected const string INFO_4_TEXT_REQ = "info4Text";
        protected const string INFO_5_TEXT_REQ = "info5Text";

        /**
         * redirect customer browser back to this merchant URL after payment process, payment, cancel, error will transferred as query parameter paymentReference
         * 
         * Minlength: 1
         * Maxlength: 2000
         * Pattern: ^(https:\/\/)([a-zA-Z0-9\-_\.]+)*(:\/\d{3,7})*\/[a-zA-Z0-9\-_\/]*
         * HTTPS only!
         */
        protected const string URL_REDIRECT_REQ = "urlRedirect";

        /**
         * notify payment result to this merchant URL
         * 
         * Minlength: 1
         * Maxlength: 2000
         * Pattern: ^(https:\/\/)([a-zA-Z0-9\-_\.]+)*(:\/\d{3,7})*\/[a-zA-Z0-9\-_\/]*
         * HTTPS only!
         */
        protected const string URL_NOTIFY_REQ = "urlNotify";


        /// <summary>
        /// Only these two reply fields are read by execute.
        /// </summary>
        protected const string REFERENCE_RES = "reference";
        protected const string REDIRECT_RES = "redirect";


        /// <summary>
        /// Values are held from construction until addParameters. Apart from the six mandatory
        /// strings and the int amount, any of them may be null and is then omitted.
        /// </summary>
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

        /**
         * construct new giropay transaction with giropay id request object
         * 
         * @param project the project related to this request
         * @param merchantTxId
         * @param amount
         * @param currency
         * @param purpose
         * @param bic
         * @param iban
         * @param info1Label
         * @param info2Label
         * @param info3Label
         * @param info4Label
         * @param info5Label
         * @param info1Text
         * @param info2Text
         * @param info3Text
         * @param info4Text
         * @param info5Text
         * @param urlRedirect
         * @param urlNotify
         */
        public GiropayTransactionWithGiropayIDRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string bic, string iban, string info1Label, string info2Label, string info3Label, string info4Label, string info5Label, string info1Text, string info2Text, string info3Text, string info4Text, string info5Text, string urlRedirect, string urlNotify) : base(project)
		{
            // Each mandatory check tests for null only. Empty strings pass, and the first null in
            // parameter order is the one reported.
            if (merchantTxId == null)
            {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            // amount is not range-checked, so zero or a negative value is sent as given.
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
            // bic is required to be non-null only. Neither its length nor its characters are
            // checked, and the same holds for iban.
            if (bic == null)
            {
                throw new Exception("'bic' is a mandatory field");
            }
            this.bic = bic;
            // iban and the ten info values are stored as given. Each one that is null is later
            // left out of the request.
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
            // The URLs are checked last. A throw here still aborts construction, so no partly
            // filled request is returned.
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

        override protected string getRequestUrl()
        {
            // Uses its own endpoint method, separate from the one used by the plain transaction
            // request.
            return getProject().getMerchant().getPelroFenUrlProvider().getGiropayTransactionWithGiropayIDUrl();
        }

        override protected void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            // Mandatory entries come first, followed by bic. The optional values come next and the
            // two URLs come last.
            parameters.Add(new RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry() { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry() { Key = PURPOSE_REQ, Value = purpose });
            parameters.Add(new RequestEntry() { Key = BIC_REQ, Value = bic });
            if (iban != null)
            {
                parameters.Add(new RequestEntry() { Key = IBAN_REQ, Value = iban });
            }
            // Labels and texts are checked separately. A label can therefore be sent without its
            // text, and a text without its label. For example, info1Label "Order" with a null
            // info1Text sends only info1Label.
            if (info1Label != null)
            {
                parameters.Add(new RequestEntry() { Key = INFO_1_LABEL_REQ, Value = info1Label });
            }
            if (info1Text != null)
            {
                parameters.Add(new RequestEntry() { Key = INFO_1_TEXT_REQ, Value = info1Text });
            }
            if (info2Label != null)
            {
                parameters.Add(new RequestEntry() { Key = INFO_2_LABEL_REQ, Value = info2Label });
            }
            if (info2Text != null)
            {
                parameters.Add(new RequestEntry() { Key = INFO_2_TEXT_REQ, Value = info2Text });
            }
            if (info3Label != null)
            {
                parameters.Add(new RequestEntry() { Key = INFO_3_LABEL_REQ, Value = info3Label });
            }
            if (info3Text != null)
            {
                parameters.Add(new RequestEntry() { Key = INFO_3_TEXT_REQ, Value = info3Text });
            }
            if (info4Label != null)
            {
                parameters.Add(new RequestEntry() { Key = INFO_4_LABEL_REQ, Value = info4Label });
            }
            if (info4Text != null)
            {
                parameters.Add(new RequestEntry() { Key = INFO_4_TEXT_REQ, Value = info4Text });
            }
            if (info5Label != null)
            {
                parameters.Add(new RequestEntry() { Key = INFO_5_LABEL_REQ, Value = info5Label });
            }
            if (info5Text != null)
            {
                parameters.Add(new RequestEntry() { Key = INFO_5_TEXT_REQ, Value = info5Text });
            }
            // The URLs were checked for null in the constructor, so they are always added.
            parameters.Add(new RequestEntry() { Key = URL_REDIRECT_REQ, Value = urlRedirect });
            parameters.Add(new RequestEntry() { Key = URL_NOTIFY_REQ, Value = urlNotify });
        }

        /**
         * execute the request and parse response into giropay transaction response object
         * 
         * @return giropay transaction response object
         * 
         * @throws PelroFenException
         */
        public GiropayTransactionWithGiropayIDResponse execute()
        {
            JObject jsonObj = executeRequest();
            string reference = null;
            string redirect = null;
            // A failure reading reference or redirect is rethrown as a PelroFenException, with
            // the cause kept as the inner exception.
            try
            {
                reference = JsonTools.getString(jsonObj, REFERENCE_RES);
                redirect = JsonTools.getString(jsonObj, REDIRECT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }
            return new GiropayTransactionWithGiropayIDResponse(reference, redirect);
        }


        /// <summary>
        /// Fixed label only; the bank details are not included.
        /// </summary>
        override public String ToString()
        {
            StringBuilder retval = new StringBuilder();
            retval.Append("GiropayTransactionWithGiropayID");
            return retval.ToString();
        }

    }
}
