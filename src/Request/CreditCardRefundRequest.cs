/*
 * Refunds an earlier card payment and maps the server's JSON reply into a
 * CreditCardRefundResponse. The constructor requires non-null merchantTxId, currency and
 * reference, and it keeps purpose and kassenzeichen optional. getRequestUrl takes the refund
 * endpoint from the merchant's URL provider. addParameters always adds the required fields and
 * adds the optional ones only when they are set. execute calls the inherited executeRequest, reads
 * six reply fields, and reports any read error as a PelroFenException.
 */
using System;
using System.Collections.Generic;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	/// <summary>
	/// The CreditCardRefundRequest class implements the "CreditCardRefund" request.
	/// </summary>
	public class CreditCardRefundRequest : PelroFenRequest
	{
		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
		protected const string AMOUNT_REQ = "amount";
		protected const string CURRENCY_REQ = "currency";
		protected const string PURPOSE_REQ = "purpose";
		protected const string REFERENCE_REQ = "reference";
		protected const string KASSENZEICHEN_REQ = "kassenzeichen";

		protected const string REFERENCE_RES = "reference";
		protected const string MERCHANT_TX_ID_RES = "merchantTxId";
		protected const string BACKEND_TX_ID_RES = "backendTxId";
		protected const string AMOUNT_RES = "amount";
		protected const string CURRENCY_RES = "currency";
		protected const string RESULT_PAYMENT_RES = "resultPayment";

		protected string merchantTxId;
		protected int amount;
		protected string currency;
		protected string purpose;
		protected string reference;
		protected string kassenzeichen;

		/// <summary>
		/// Constructs a new CreditCardRefund request.
		/// </summary>
		/// <param name="project">The Project object</param>
		/// <param name="merchantTxId">An unique transaction identifier</param>
		/// <param name="amount">The Amount in cents</param>
		/// <param name="currency">The currency (e.g. "EUR")</param>
		/// <param name="purpose">The purpose</param>
		/// <param name="reference">The PelroFen reference given to the merchant which identifies a previous Credit-Card-Authorisation</param>
		/// <param name="kassenzeichen">A reference up to 15 alpha-numeric characters</param>
		public CreditCardRefundRequest(Project project, string merchantTxId, int amount,
			string currency, string purpose, string reference, string kassenzeichen)
			: base(project)
		{
			// Required values are checked only against null, so empty strings are accepted. The
			// first null throws a plain Exception.
			if (null == merchantTxId)
				throw new Exception("'merchantTxId' is a mandatory field");

			this.merchantTxId = merchantTxId;
			// The amount is not range-checked: 0 or a negative value is kept and sent as its digit
			// string.
			this.amount = amount;

			if (null == currency)
				throw new Exception("'currency' is a mandatory field");

			this.currency = currency;
			// purpose may be null; it is then left out of the parameters.
			this.purpose = purpose;

			if (null == reference)
				throw new Exception("'reference' is a mandatory field");

			this.reference = reference;
			// kassenzeichen is stored as given, null included, with no length check.
			this.kassenzeichen = kassenzeichen;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider()
				.getCreditCardRefundUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry {Key = MERCHANT_TX_ID_REQ, Value = merchantTxId});
			// For example, an amount of 500 is sent as "500".
			parameters.Add(new RequestEntry {Key = AMOUNT_REQ, Value = amount.ToString()});
			parameters.Add(new RequestEntry {Key = CURRENCY_REQ, Value = currency});

			// Optional entries are skipped when null instead of being sent empty.
			if (purpose != null)
				parameters.Add(new RequestEntry {Key = PURPOSE_REQ, Value = purpose});

			parameters.Add(new RequestEntry {Key = REFERENCE_REQ, Value = reference});

			if (kassenzeichen != null)
				parameters.Add(new RequestEntry {Key = KASSENZEICHEN_REQ, Value = kassenzeichen});
		}

		/// <summary>
		/// Execution of 'Credit Card Refund' Request.
		/// </summary>
		public CreditCardRefundResponse execute()
		{
			var jsonResponse = executeRequest();

			string reference = null;
			string merchantTxId;
			string backendTxId;
			// These are int? so they can hold what JsonTools.getInt returns; they are passed to
			// the response unchanged.
			int? amount;
			string currency;
			int? resultPayment;

			try
			{
				// All six reads share one try block, so the first failure ends parsing and is
				// rethrown as a PelroFenException that keeps the cause.
				reference = JsonTools.getString(jsonResponse, REFERENCE_RES);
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

			return new CreditCardRefundResponse(reference, merchantTxId, backendTxId,
				amount, currency, resultPayment);
		}

		/// <summary>
		/// Returns the fixed request name only, with no amounts or references.
		/// </summary>
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("CreditCardRefund");

			return sb.ToString();
		}
	}
}
