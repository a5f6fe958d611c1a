/*
 * Refunds an earlier Wero payment and maps the server's JSON reply into a WeroRefundResponse. The
 * constructor requires non-null merchantTxId, currency and reference, and it stores purpose and
 * kassenzeichen even when they are null. addParameters always sends the required fields and sends
 * the optional ones only when set. execute calls the inherited executeRequest and reads seven
 * fields, five as strings and two through getInt. Any read failure is wrapped in a
 * PelroFenException.
 */
using System;
using System.Collections.Generic;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	public class WeroRefundRequest : PelroFenRequest
	{
		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
		protected const string AMOUNT_REQ = "amount";
		protected const string CURRENCY_REQ = "currency";
		protected const string PURPOSE_REQ = "purpose";
		protected const string REFERENCE_REQ = "reference";
		protected const string KASSENZEICHEN_REQ = "kassenzeichen";

		protected const string REFERENCE_RES = "reference";
		protected const string REFERENCE_PARENT_RES = "referenceParent";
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

		public WeroRefundRequest(Project project, string merchantTxId, int amount, string currency,
			string purpose, string reference, string kassenzeichen) : base(project)
		{
			if (null == merchantTxId)
				throw new Exception("'merchantTxId' is a mandatory field");

			this.merchantTxId = merchantTxId;
			// amount is stored without a range check and sent as its decimal string.
			this.amount = amount;

			if (null == currency)
				throw new Exception("'currency' is a mandatory field");

			this.currency = currency;
			// purpose is optional here, unlike in the transaction requests: a null value is stored
			// and later left out.
			this.purpose = purpose;

			if (null == reference)
				throw new Exception("'reference' is a mandatory field");

			this.reference = reference;
			this.kassenzeichen = kassenzeichen;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider()
				.getWeroRefundUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry {Key = MERCHANT_TX_ID_REQ, Value = merchantTxId});
			parameters.Add(new RequestEntry {Key = AMOUNT_REQ, Value = amount.ToString()});
			parameters.Add(new RequestEntry {Key = CURRENCY_REQ, Value = currency});

			// When purpose or kassenzeichen is null, it is left out of the list entirely rather
			// than sent as an empty value.
			if (purpose != null)
				parameters.Add(new RequestEntry {Key = PURPOSE_REQ, Value = purpose});

			parameters.Add(new RequestEntry {Key = REFERENCE_REQ, Value = reference});

			if (kassenzeichen != null)
				parameters.Add(new RequestEntry {Key = KASSENZEICHEN_REQ, Value = kassenzeichen});
		}

		/// <summary>
		/// Execution of 'Wero Refund' Request.
		/// </summary>
		/// <returns>The answer from PelroFen as a WeroRefundResponse object</returns>
		public WeroRefundResponse execute()
		{
			var jsonResponse = executeRequest();

			string reference = null;
			string referenceParent;
			string merchantTxId = null;
			string backendTxId;
			// These are int? so they can hold what JsonTools.getInt returns; they are passed to
			// the response unchanged.
			int? amount = null;
			string currency = null;
			int? resultPayment;

			try
			{
				// Fields are read in the order written. The first read that throws skips the
				// remaining reads, and its exception is rethrown as a PelroFenException with
				// the cause kept.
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

			return new WeroRefundResponse(reference, referenceParent, merchantTxId, backendTxId,
				amount, currency, resultPayment);
		}

		/// <summary>
		/// The text is the fixed request name only and carries no amounts or identifiers.
		/// </summary>
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("WeroRefund");

			return sb.ToString();
		}
	}
}
