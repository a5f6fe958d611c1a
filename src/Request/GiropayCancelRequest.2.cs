/*
 * Builds and sends a cancel request that names a transaction by merchantTxId and reference. The
 * constructor requires both, and addParameters sends exactly those two keys. execute reads seven
 * fields from the JSON reply into a GiropayCancelResponse.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Corresponds to a Cancel request.<br/>
    /// Mandatory fields are marked with *. If a mandatory field is missing, an exception will be thrown.
    /// </summary>
	public class GiropayCancelRequest : PelroFenRequest
	{
		/*
		 * HTPTP request-specific constants
		 */
		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
		protected const string REFERENCE_REQ = "reference";

		/*
		 * HTTP response-specific constants
		 */
		protected const string REFERENCE_RES = "reference";
		/// <summary>
		/// These are the keys read in execute; amount and resultPayment are read as nullable
		/// integers.
		/// </summary>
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
		protected string reference;

		/*
		 * Constructor
		 */
		public GiropayCancelRequest(Project project, string merchantTxId, string reference) : base(project)
		{
			// Both fields are mandatory. A null throws plain Exception naming the first missing
			// field, with merchantTxId checked first.
			if(merchantTxId == null)
			{
				throw new Exception("'merchantTxId' is a mandatory field");
			}
			this.merchantTxId = merchantTxId;
			if(reference == null)
			{
				throw new Exception("'reference' is a mandatory field");
			}
			this.reference = reference;
		}

		/*
		 * Implementation of abstract methods
		 */
		protected override string getRequestUrl()
		{
			// The endpoint comes from the merchant's URL provider, reached through the project
			// given to the constructor.
			return getProject().getMerchant().getPelroFenUrlProvider().getGiropayCancelUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			// The list always gets exactly these two entries in this order, since neither field
			// can be null after construction.
			parameters.Add(new PelroFenRequest.RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
			parameters.Add(new PelroFenRequest.RequestEntry { Key = REFERENCE_REQ, Value = reference });
		}

		/*
		 * Execution of the transaction request
		 * Throws a PelroFenExpcetion if anything bad happens
		 */
		public GiropayCancelResponse execute()
		{
			// Failures inside executeRequest propagate as they are; only errors while reading the
			// reply are wrapped in PelroFenException.
			JObject jsonObject = executeRequest();
			// These locals shadow the fields with the same names, so the response carries the
			// values the server returned, not the ones that were sent.
			string reference, referenceParent, merchantTxId, backendTxId;
			int? amount;
			string currency;
			int? resultPayment;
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
			// This line is reached only when every read succeeded; the catch always throws, so a
			// partly read response is never built.
			return new GiropayCancelResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
		}

		/*
		 * Class toString()
		 */
		override public String ToString()
		{
			// Returns a fixed label for the request kind, whatever the field values.
			System.Text.StringBuilder stb = new System.Text.StringBuilder();
			stb.Append("GiropayCancel");
			return stb.ToString();
		}
	}
}
