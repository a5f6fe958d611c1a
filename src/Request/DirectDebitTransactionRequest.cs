/*
 * Starts a direct-debit payment from either an IBAN or a bank code plus account number, with
 * optional mandate details, pkn, notify URL and kassenzeichen. The constructor checks the
 * mandatory values and the SALE/AUTH type, then stores every argument. addParameters always sends
 * the mandatory values and sends the others only when non-null. execute returns the reply's
 * reference, backendTxId, mandateReference and resultPayment in a DirectDebitTransactionResponse.
 * Any error in reading those values becomes a PelroFenException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    public class DirectDebitTransactionRequest : PelroFenRequest
    {

        /// <summary>
        /// The only non-null type values accepted; comparison is exact and case-sensitive.
        /// </summary>
        public const String SALE_TYPE = "SALE";
        public const String AUTH_TYPE = "AUTH";

        protected const String MERCHANT_TX_ID_REQ = "merchantTxId";
        protected const String AMOUNT_REQ = "amount";
        protected const String CURRENCY_REQ = "currency";
        protected const String PURPOSE_REQ = "purpose";
        protected const String TYPE_REQ = "type";

        /// <summary>
        /// Account keys: after construction either iban is set, or both bankcode and bankaccount
        /// are set.
        /// </summary>
        protected const String BANKCODE_REQ = "bankcode";
        protected const String BANKACCOUNT_REQ = "bankaccount";
        protected const String IBAN_REQ = "iban";
        protected const String ACCOUNT_HOLDER_REQ = "accountHolder";

        /// <summary>
        /// Mandate keys; none of these values is required or checked.
        /// </summary>
        protected const String MANDATE_REFERENCE_REQ = "mandateReference";
        protected const String MANDATE_SIGNED_ON_REQ = "mandateSignedOn";
        protected const String MANDATE_RECEIVER_NAME_REQ = "mandateReceiverName";
        protected const String MANDATE_SEQUENCE_REQ = "mandateSequence";

        protected const String PKN_REQ = "pkn";
        protected const String URL_NOTIFY_REQ = "urlNotify";
        protected const String KASSENZEICHEN_REQ = "kassenzeichen";

        protected const String REFERENCE_RES = "reference";
        /// <summary>
        /// The new modifier marks this as hiding any inherited BACKEND_TX_ID_RES; execute uses this
        /// class's value.
        /// </summary>
        new protected const String BACKEND_TX_ID_RES = "backendTxId";
        protected const String MANDATE_REFERENCE_RES = "mandateReference";
        protected const String RESULT_PAYMENT_RES = "resultPayment";


        protected String merchantTxId;
        protected int amount;
        protected String currency;
        protected String purpose;
        protected String type;

        protected String bankcode;
        protected String bankaccount;
        protected String iban;
        protected String accountHolder;

        protected String mandateReference;
        protected String mandateSignedOn;
        protected String mandateReceiverName;
        /// <summary>
        /// Nullable so that an absent sequence is left out of the form rather than sent as 0.
        /// </summary>
        protected int? mandateSequence;

        protected String pkn;
        protected String urlNotify;
        protected String kassenzeichen;

	    public DirectDebitTransactionRequest(Project project, 
									    String merchantTxId, 
									    int amount, 
									    String currency, 
									    String purpose, 
									    String type, 
									    String bankcode, 
									    String bankaccount, 
									    String iban,
									    String accountHolder,
									    String mandateReference,
                                        String mandateSignedOn,
                                        String mandateReceiverName,
                                        int? mandateSequence, 
									    String pkn,
									    String urlNotify,
									    String kassenzeichen) : base(project) {

		    // Checks run in argument order and throw a plain Exception at the first failure, so
		    // only one problem is reported per attempt.
		    if(merchantTxId == null)
		    {
			    throw new Exception("'merchantTxId' is a mandatory field");
		    }
		    this.merchantTxId = merchantTxId;

           
		    // amount gets no range check; zero or negative values are sent unchanged.
		    this.amount = amount;


		    if(currency == null)
		    {
			    throw new Exception("'currency' is a mandatory field");
		    }
		    this.currency = currency;

            if(purpose == null)
		    {
			    throw new Exception("'purpose' is a mandatory field");
		    }
		    this.purpose = purpose;


		    // A null type is allowed and omitted from the form; any other value must equal SALE or
		    // AUTH.
		    if(type != null && !type.Equals(SALE_TYPE) && !type.Equals(AUTH_TYPE))
		    {
			    throw new Exception("'type' is unknown");
		    }
		    this.type = type;


		    // bankcode is required only when iban is null. With an IBAN given, bankcode and
		    // bankaccount may both be null and pass these checks, and they are then left out of
		    // the request.
		    if(iban == null && bankcode == null)
		    {
                throw new Exception("'bankcode' is a mandatory field");
		    }
		    this.bankcode = bankcode;

		    // Same rule for bankaccount: with iban null and only bankcode given, this check
		    // throws.
		    if(iban == null && bankaccount == null)
		    {
                throw new Exception("'bankaccount' is a mandatory field");
            }
		    this.bankaccount = bankaccount;

		    // iban is stored without checks; when iban and both bank values are non-null, all
		    // three are sent.
		    this.iban = iban;

		    // accountHolder is required whichever form of account data is used.
		    if(accountHolder == null)
		    {
                throw new Exception("'accountHolder' is a mandatory field");
            }
		    this.accountHolder = accountHolder;

            // Mandate values, pkn, urlNotify and kassenzeichen are stored as given; unlike in the
            // card request, urlNotify is optional here.
            this.mandateReference = mandateReference;
		    this.mandateSignedOn = mandateSignedOn;
		    this.mandateReceiverName = mandateReceiverName;
		    this.mandateSequence = mandateSequence;

		    this.pkn = pkn;
		    this.urlNotify = urlNotify;
		    this.kassenzeichen = kassenzeichen;
	    }

        public override String ToString() 
	    {
		    StringBuilder sb = new StringBuilder();
		    sb.Append("DirectDebitTransaction");
		    return sb.ToString();
	    }

        protected override string getRequestUrl()
        {
            return getProject().getMerchant().getPelroFenUrlProvider().getDirectDebitTransactionUrl();
        }

        protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
        {
            // These four values and accountHolder further down are always added; every other value
            // depends on its null check.
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = AMOUNT_REQ, Value = amount + "" });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = CURRENCY_REQ, Value = currency });
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = PURPOSE_REQ, Value = purpose });

            if (type != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = TYPE_REQ, Value = type });
            }
            // Account values are added independently, so the form can carry an IBAN, bank details,
            // or both.
            if (bankcode != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = BANKCODE_REQ, Value = bankcode });
            }
            if (bankaccount != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = BANKACCOUNT_REQ, Value = bankaccount });
            }
            if (iban != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = IBAN_REQ, Value = iban });
            }
            parameters.Add(new PelroFenRequest.RequestEntry() { Key = ACCOUNT_HOLDER_REQ, Value = accountHolder });
            if (mandateReference != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = MANDATE_REFERENCE_REQ, Value = mandateReference });
            }

            if (mandateSignedOn != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = MANDATE_SIGNED_ON_REQ, Value = mandateSignedOn });
            }
            if (mandateReceiverName != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = MANDATE_RECEIVER_NAME_REQ, Value = mandateReceiverName });
            }
            if (mandateSequence != null)
            {
                // A sequence of 2 is sent as the text "2".
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = MANDATE_SEQUENCE_REQ, Value = mandateSequence + "" });
            }
            if (pkn != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = PKN_REQ, Value = pkn });
            }
            if (urlNotify != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = URL_NOTIFY_REQ, Value = urlNotify });
            }
            if (kassenzeichen != null)
            {
                parameters.Add(new PelroFenRequest.RequestEntry() { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
            }

        }

        /**
         * Executes the DirectDebitTransaction-Request and returns the parsed response.
         *
         * @throws PelroFenException if the response could not be parsed
         */
        public DirectDebitTransactionResponse execute()
        {
            // Sending happens before the try block, so its errors reach the caller unwrapped.
            Newtonsoft.Json.Linq.JObject jobj = executeRequest();

            String reference = null;
            String backendTxId = null;
            String mandateReference = null;
            int? resultPayment = null;
            try
            {
                reference = PelroFenRequest.JsonTools.getString(jobj, REFERENCE_RES);
                backendTxId = PelroFenRequest.JsonTools.getString(jobj, BACKEND_TX_ID_RES);
			    mandateReference = PelroFenRequest.JsonTools.getString(jobj, MANDATE_REFERENCE_RES);
			    // resultPayment comes from getInt as a nullable int and is passed on without
			    // interpretation.
			    resultPayment = PelroFenRequest.JsonTools.getInt(jobj,RESULT_PAYMENT_RES);
            }
            catch (Exception e)
            {
                throw new PelroFenException("Error parsing HTTP response", e);
            }

            return new DirectDebitTransactionResponse(reference, backendTxId, mandateReference, resultPayment);
        }
    }
}
