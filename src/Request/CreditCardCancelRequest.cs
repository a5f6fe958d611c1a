/*
 * Cancels an earlier card authorisation, identified by its reference, and maps the server's JSON
 * reply into a CreditCardCancelResponse. The constructor requires both merchantTxId and reference
 * to be non-null. addParameters sends just those two fields, to the cancel endpoint that
 * getRequestUrl takes from the merchant's URL provider. execute calls the inherited
 * executeRequest, reads seven fields including referenceParent, and wraps any read failure in a
 * PelroFenException.
 */
using System;
using System.Collections.Generic;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	/// <summary>
	/// The CreditCardCancelRequest class implements the "CreditCardCancel" request.
	/// </summary>
	public class CreditCardCancelRequest : PelroFenRequest
	{
		/// <summary>
		/// Only two request fields are sent: a cancel carries no amount, currency or purpose.
		/// </summary>
		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
		protected const string REFERENCE_REQ = "reference";

		protected const string REFERENCE_RES = "reference";
		protected const string REFERENCE_PARENT_RES = "referenceParent";
		protected const string MERCHANT_TX_ID_RES = "merchantTxId";
		protected const string BACKEND_TX_ID_RES = "backendTxId";
		protected const string AMOUNT_RES = "amount";
		protected const string CURRENCY_RES = "currency";
		protected const string RESULT_PAYMENT_RES = "resultPayment";

		protected string merchantTxId;
		protected string reference;

		/// <summary>
		/// Constructs a new CreditCardCancel request.
		/// </summary>
		/// <param name="project">The Project object</param>
		/// <param name="merchantTxId">An unique transaction identifier</param>
		/// <param name="reference">The PelroFen reference given to the merchant which identifies a previous Credit-Card-Authorisation</param>
		public CreditCardCancelRequest(Project project, string merchantTxId, string reference)
			: base(project)
		{
			// Both fields are checked only for null, so empty strings pass. The first null throws
			// a plain Exception.
			if (null == merchantTxId)
				throw new Exception("'merchantTxId' is a mandatory field");

			this.merchantTxId = merchantTxId;

			if (null == reference)
				throw new Exception("'reference' is a mandatory field");

			this.reference = reference;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider()
				.getCreditCardCancelUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			// Both entries are always added, in this order.
			parameters.Add(new RequestEntry {Key = MERCHANT_TX_ID_REQ, Value = merchantTxId});
			parameters.Add(new RequestEntry {Key = REFERENCE_REQ, Value = reference});
		}

		/// <summary>
		/// Execution of 'Credit Card Cancel' Request.
		/// </summary>
		public CreditCardCancelResponse execute()
		{
			JObject jsonResponse = executeRequest();

			string reference;
			string referenceParent;
			string merchantTxId;
			string backendTxId;
			int? amount;
			string currency;
			int? resultPayment;

			try
			{
				// The reads run in sequence. The first failure skips the rest, and its exception
				// is rethrown as a PelroFenException with the cause kept.
				reference = JsonTools.getString(jsonResponse, REFERENCE_RES);
				referenceParent = JsonTools.getString(jsonResponse, REFERENCE_PARENT_RES);
				merchantTxId = JsonTools.getString(jsonResponse, MERCHANT_TX_ID_RES);
				backendTxId = JsonTools.getString(jsonResponse, BACKEND_TX_ID_RES);
				amount = JsonTools.getInt(jsonResponse, AMOUNT_RES);
				currency = JsonTools.getString(jsonResponse, CURRENCY_RES);
				resultPayment = JsonTools.getInt(jsonResponse, RESULT_PAYMENT_RES);
			}
			catch (Exception e)
			{
				throw new PelroFenException("Error parsing HTTP response", e);
			}

			// The parsed values are passed to the response in the same order they were read.
			return new CreditCardCancelResponse(reference, referenceParent, merchantTxId, backendTxId,
				amount, currency, resultPayment);
		}

		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("CreditCardCancel");

			return sb.ToString();
		}
	}
}
