/*
 * Builds a direct debit payment from bank account data, as either a sale or an authorization, and
 * parses the service answer into a DirectDebitTransactionResponse. The constructor enforces which
 * values are mandatory and how the account may be given, then stores everything. getRequestUrl
 * picks the transaction endpoint from the merchant's URL provider, and addParameters turns the
 * stored fields into the ordered key/value list. execute reads reference, backendTxId,
 * mandateReference and resultPayment from the returned JObject. Optional values stay null inside
 * the object and are dropped from the request instead of being sent empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

/*
 * DirectDebit transaction request.
 */

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitTransactionRequest : PelroFenRequest
    {
        /// <summary>
        /// These two values, or null, are the only ones the constructor accepts for type; they are
        /// public so callers can pass them instead of literal strings.
        /// </summary>
        public const string SALE_TYPE = "SALE";
        public const string AUTH_TYPE = "AUTH";

        protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const string AMOUNT_REQ = "amount";
        protected const string CURRENCY_REQ = "currency";
        protected const string PURPOSE_REQ = "purpose";
        protected const string TYPE_REQ = "type";
        protected const string BANKCODE_REQ = "bankcode";
        protected const string BANKACCOUNT_REQ = "bankaccount";
        protected const string IBAN_REQ = "iban";
        protected const string ACCOUNT_HOLDER_REQ = "accountHolder";
        protected const string MANDATE_REFERENCE_REQ = "mandateReference";
        protected const string MANDATE_SIGNED_ON_REQ = "mandateSignedOn";
        protected const string MANDATE_RECEIVER_NAME_REQ = "mandateReceiverName";
        protected const string MANDATE_SEQUENCE_REQ = "mandateSequence";
        protected const string PKN_REQ = "pkn";
        protected const string URL_NOTIFY_REQ = "urlNotify";
        protected const string KASSENZEICHEN_REQ = "kassenzeichen";

        protected const string REFERENCE_RES = "reference";
        protected const string BACKEND_TX_ID_RES = "backendTxId";
        protected const string MANDATE_REFERENCE_RES = "mandateReference";
        protected const string RESULT_PAYMENT_RES = "resultPayment";

        protected string merchantTxId;
        protected int amount;
        protected string currency;
        protected string purpose;
        /// <summary>
        /// Holds SALE_TYPE, AUTH_TYPE or null; null means no type field is sent.
        /// </summary>
        protected string type;
        protected string bankcode;
        protected string bankaccount;
        protected string iban;
        protected string accountHolder;
        protected string mandateReference;
        protected string mandateSignedOn;
        protected string mandateReceiverName;
        /// <summary>
        /// Nullable so that "no sequence" can be told apart from 0; a null value is left out of the
        /// request.
        /// </summary>
        protected int? mandateSequence;
        protected string pkn;
        protected string urlNotify;
        protected string kassenzeichen;

        /// <summary>
        /// The checks run in parameter order and throw a plain Exception naming the first missing
        /// field. Only null counts as missing, so empty strings pass. The account may be given as
        /// an IBAN, or as bankcode plus bankaccount: with iban set, both of those may be null; with
        /// iban null, both are required. Example: iban null, bankcode "X" and bankaccount null
        /// fails with the bankaccount message, while iban null and bankcode null fails on bankcode
        /// first.
        /// </summary>
        public DirectDebitTransactionRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string type, string bankcode,
            string bankaccount, string iban, string accountHolder, string mandateReference, string mandateSignedOn, string mandateReceiverName,
            int? mandateSequence, string pkn, string urlNotify, string kassenzeichen) :
            base(project)
        {
            if (merchantTxId == null) {
                throw new Exception("'merchantTxId' is a mandatory field");
            }
            this.merchantTxId = merchantTxId;
            this.amount = amount;
            if (currency == null) {
                throw new Exception("'currency' is a mandatory field");
            }
            this.currency = currency;
            if (purpose == null) {
                throw new Exception("'purpose' is a mandatory field");
            }
            this.purpose = purpose;
            // The comparison is exact and case-sensitive, so "sale" is rejected, while null passes
            // and leaves type out of the request.
            if (type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE)) {
                throw new Exception("'type' is unknown");
            }
            this.type = type;
            if (iban == null && bankcode == null) {
                throw new Exception("'bankcode' is a mandatory field");
            }
            this.bankcode = bankcode;
            if (iban == null && bankaccount == null) {
                throw new Exception("'bankaccount' is a mandatory field");
            }
            this.bankaccount = bankaccount;
            this.iban = iban;
            if (accountHolder == null) {
                throw new Exception("'accountHolder' is a mandatory field");
            }
            this.accountHolder = accountHolder;
            this.mandateReference = mandateReference;
            this.mandateSignedOn = mandateSignedOn;
            this.mandateReceiverName = mandateReceiverName;
            this.mandateSequence = mandateSequence;
            this.pkn = pkn;
            this.urlNotify = urlNotify;
            this.kassenzeichen = kassenzeichen;
        }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitTransactionUrl();
        }

        /// <summary>
        /// merchantTxId, amount, currency, purpose and accountHolder are always added; every other
        /// field is added only when not null. If the caller gives an IBAN together with bankcode
        /// and bankaccount, all three are sent. The list follows the order of the request constants
        /// above.
        /// </summary>
        protected override void addParameters(List<RequestEntry> parameters)
        {
            parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
            parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = purpose });
            if (type != null) {
                parameters.Add(new RequestEntry { Key = TYPE_REQ, Value = type });
            }
            if (bankcode != null) {
                parameters.Add(new RequestEntry { Key = BANKCODE_REQ, Value = bankcode });
            }
            if (bankaccount != null) {
                parameters.Add(new RequestEntry { Key = BANKACCOUNT_REQ, Value = bankaccount });
            }
            if (iban != null) {
                parameters.Add(new RequestEntry { Key = IBAN_REQ, Value = iban });
            }
            parameters.Add(new RequestEntry { Key = ACCOUNT_HOLDER_REQ, Value = accountHolder });
            if (mandateReference != null) {
                parameters.Add(new RequestEntry { Key = MANDATE_REFERENCE_REQ, Value = mandateReference });
            }
            if (mandateSignedOn != null) {
                parameters.Add(new RequestEntry { Key = MANDATE_SIGNED_ON_REQ, Value = mandateSignedOn });
            }
            if (mandateReceiverName != null) {
                parameters.Add(new RequestEntry { Key = MANDATE_RECEIVER_NAME_REQ, Value = mandateReceiverName });
            }
            // A nullable int with a value renders as its plain number, so a sequence of 2 is sent
            // as "2".
            if (mandateSequence != null) {
                parameters.Add(new RequestEntry { Key = MANDATE_SEQUENCE_REQ, Value = mandateSequence.ToString() });
            }
            if (pkn != null) {
                parameters.Add(new RequestEntry { Key = PKN_REQ, Value = pkn });
            }
            if (urlNotify != null) {
                parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
            }
            if (kassenzeichen != null) {
                parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }
        }

        /// <summary>
        /// Parses reference, backendTxId, mandateReference and resultPayment from the response. Any
        /// parse error is rethrown as PelroFenException.
        /// </summary>
        public DirectDebitTransactionResponse execute()
        {
            // executeRequest returns the answer already parsed as a JObject; only the field
            // extraction below is guarded.
            JObject response = executeRequest();

            string reference = null, backendTxId = null, mandateReference = null;
            int? resultPayment = null;

            try {
                reference = JsonTools.getString(response, REFERENCE_RES);
                backendTxId = JsonTools.getString(response, BACKEND_TX_ID_RES);
                mandateReference = JsonTools.getString(response, MANDATE_REFERENCE_RES);
                resultPayment = JsonTools.getInt(response, RESULT_PAYMENT_RES);
            } catch (Exception e) {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            // The positional order reference, backendTxId, mandateReference, resultPayment has to
            // match the response constructor.
            return new DirectDebitTransactionResponse(reference, backendTxId, mandateReference, resultPayment);
        }

        /// <summary>
        /// Returns the fixed request name without any account data.
        /// </summary>
        public override String ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append("DirectDebitTransaction");
            return sb.ToString();
        }
    }
}
