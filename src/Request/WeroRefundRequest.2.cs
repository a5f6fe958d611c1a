/*
 * Builds and sends a refund request against an earlier transaction identified by reference. The
 * constructor validates and stores the values, and addParameters turns them into key/value
 * entries. execute sends them through executeRequest and reads seven fields of the JSON reply into
 * a WeroRefundResponse.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Corresponds to a Refund request.<br/>
    /// Mandatory fields are marked with *. If a mandatory field is missing, an exception will be thrown.
    /// </summary>
	public class WeroRefundRequest : PelroFenRequest
	{
		/*
		 * HTPTP request-specific constants
		 */
		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
		protected const string AMOUNT_REQ = "amount";
		protected const string CURRENCY_REQ = "currency";
		protected const string PURPOSE_REQ = "purpose";
		protected const string REFERENCE_REQ = "reference";
		protected const string KASSENZEICHEN_REQ = "kassenzeichen";

		/*
		 * HTTP response-specific constants
		 */
		protected const string REFERENCE_RES = "reference";
		protected const string REFERENCE_PARENT_RES = "referenceParent";
		protected const string MERCHANT_TX_ID_RES = "merchantTxId";
		protected const string BACKEND_TX_ID_RES = "backendTxId";
		protected const string AMOUNT_RES = "amount";
		protected const string CURRENCY_RES = "currency";
		protected const string RESULT_PAYMENT_RES = "resultPayment";

		/*
		 * Attributes
		 */
		protected string merchantTxId;
		protected Int32 amount;
		protected string currency;
		protected string purpose;
		protected string reference;
		protected string kassenzeichen;

		/*
		 * Constructor
		 */
		public WeroRefundRequest(Project project, string merchantTxId, Int32 amount, string currency, string purpose, string reference, string kassenzeichen) : base(project)
		{
			// merchantTxId, currency and reference are checked in that order and throw plain
			// Exception on null. purpose and kassenzeichen are optional and are stored without a
			// check.
			if(merchantTxId == null)
			{
				throw new Exception("'merchantTxId' is a mandatory field");
			}
			this.merchantTxId = merchantTxId;
			// amount is taken as given, so zero or a negative value passes the constructor.
			this.amount = amount;
			if(currency == null)
			{
				throw new Exception("'currency' is a mandatory field");
			}
			this.currency = currency;
			this.purpose = purpose;
			if(reference == null)
			{
				throw new Exception("'reference' is a mandatory field");
			}
			this.reference = reference;
			this.kassenzeichen = kassenzeichen;
		}

		/*
		 * Implementation of abstract methods
		 */
		protected override string getRequestUrl()
		{
			// The endpoint comes from the merchant's URL provider, reached through the project
			// passed to the constructor.
			return getProject().getMerchant().getPelroFenUrlProvider().getWeroRefundUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			parameters.Add(new PelroFenRequest.RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
			// The amount is sent as decimal text, so 500 becomes "500".
			parameters.Add(new PelroFenRequest.RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
			parameters.Add(new PelroFenRequest.RequestEntry { Key = CURRENCY_REQ, Value = currency });
			// Unlike WeroTransactionRequest, purpose is optional here and is left out when null.
			// The list therefore holds four entries with neither optional field and six with both
			// purpose and kassenzeichen.
			if(purpose != null)
			{
				parameters.Add(new PelroFenRequest.RequestEntry { Key = PURPOSE_REQ, Value = purpose });
			}
			parameters.Add(new PelroFenRequest.RequestEntry { Key = REFERENCE_REQ, Value = reference });
			if(kassenzeichen != null)
			{
				parameters.Add(new PelroFenRequest.RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
			}
		}

		/*
		 * Execution of the transaction request
		 * Throws a PelroFenExpcetion if anything bad happens
		 */
		public WeroRefundResponse execute()
		{
			// executeRequest stays outside the try, so its failures reach the caller unwrapped.
			// Read errors below become a PelroFenException that carries the original as its inner
			// exception.
			JObject jsonObject = executeRequest();
			// These locals shadow the fields with the same names, so the response reports what the
			// server returned rather than what was sent.
			string reference = null;
			string referenceParent;
			string merchantTxId = null;
			string backendTxId = null;
			int? amount = null;
			string currency = null;
			int? resultPayment = null;
			try
			{
				reference = JsonTools.getString(jsonObject, REFERENCE_RES);
				referenceParent = JsonTools.getString(jsonObject, REFERENCE_PARENT_RES);
				merchantTxId = JsonTools.getString(jsonObject, MERCHANT_TX_ID_RES);
				backendTxId = JsonTools.getString(jsonObject, BACKEND_TX_ID_RES);
				amount = JsonTools.getInt(jsonObject, AMOUNT_RES);
				currency = JsonTools.getString(jsonObject, CURRENCY_RES);
				resultPayment = JsonTools.getInt(jsonObject, RESULT_PAYMENT_RES);
			}
			catch(Exception exception)
			{
				throw new PelroFenException("Error parsing HTTP response", exception);
			}
			// The response is built only after all seven reads succeed, since the catch always
			// rethrows.
			return new WeroRefundResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
		}

		/*
		 * Class toString()
		 */
		override public String ToString()
		{
			// Returns a fixed label for the request kind; no field values appear in it.
			System.Text.StringBuilder stb = new System.Text.StringBuilder();
			stb.Append("WeroRefund");
			return stb.ToString();
		}
	}
}
