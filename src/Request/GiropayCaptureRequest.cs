/*
 * Captures an amount on an earlier transaction. The constructor requires merchantTxId, currency,
 * purpose and reference. The reconciliation number, final flag and kassenzeichen may be null, and
 * are then left out of both the request and the signed values. execute runs the shared request and
 * maps the optional reply members into a GiropayCaptureResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	public class GiropayCaptureRequest : PelroFenRequest
	{
		#region constants

		protected const string MERCHANT_TX_ID_REQ = "merchantTxId"; // giropay
		protected const string AMOUNT_REQ = "amount"; // giropay
		protected const string CURRENCY_REQ = "currency"; // giropay
		protected const string PURPOSE_REQ = "purpose"; // giropay
		protected const string REFERENCE_REQ = "reference"; // giropay
		protected const string MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ = "merchantReconciliationReferenceNumber"; // giropay
		protected const string FINAL_CAPTURE_REQ = "final"; // giropay
		protected const string KASSENZEICHEN_REQ = "kassenzeichen"; // giropay
		protected const string REFERENCE_RES = "reference"; // giropay
		protected const string MERCHANT_TX_ID_RES = "merchantTxId"; // giropay
		protected const string BACKEND_TX_ID_RES = "backendTxId"; // giropay
		protected const string AMOUNT_RES = "amount"; // giropay
		protected const string CURRENCY_RES = "currency"; // giropay
		protected const string RESULT_PAYMENT_RES = "resultPayment"; // giropay

		#endregion

		protected String merchantTxId;
		/// <summary>
		/// A plain int, so an amount is always sent; it is sent as its decimal text, e.g. 1999 goes
		/// out as "1999".
		/// </summary>
		protected int amount;
		protected String currency;
		protected String purpose;
		protected String reference;
		protected String merchantReconciliationReferenceNumber;
		/// <summary>
		/// Nullable so that null omits the final field instead of sending it as false.
		/// </summary>
		protected Boolean? finalCapture;
		protected String kassenzeichen;

		/// <summary>
		/// Required fields are checked in parameter order, so the first null among merchantTxId,
		/// currency, purpose and reference is the one reported.
		/// </summary>
		public GiropayCaptureRequest(Project project, String merchantTxId, int amount, String currency, String purpose, 
			String reference, String merchantReconciliationReferenceNumber, Boolean? finalCapture, String kassenzeichen)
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
			if (reference == null)
			{
				throw new Exception("'reference' is a mandatory field");
			}
			this.reference = reference;
			this.merchantReconciliationReferenceNumber = merchantReconciliationReferenceNumber;
			this.finalCapture = finalCapture;
			this.kassenzeichen = kassenzeichen;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider().getGiropayCaptureUrl();
		}

		/// <summary>
		/// Required fields come first, then each optional one only when it is set. With reference
		/// R1, no reconciliation number, final true and no kassenzeichen, the signed values are
		/// merchantId, projectId, merchantTxId, amount, currency, purpose, R1, True.
		/// </summary>
		protected override void addParameters(List<RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = this.merchantTxId });
			parameters.Add(new RequestEntry { Key = AMOUNT_REQ, Value = this.amount.ToString() });
			parameters.Add(new RequestEntry { Key = CURRENCY_REQ, Value = this.currency });
			parameters.Add(new RequestEntry { Key = PURPOSE_REQ, Value = this.purpose });
			parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = this.reference });
			// An empty string is still sent; only null leaves a field out.
			if (merchantReconciliationReferenceNumber != null)
			{
				parameters.Add(new RequestEntry { Key = MERCHANT_RECONCILIATION_REFERENCE_NUMBER_REQ, Value = this.merchantReconciliationReferenceNumber });
			}
			if (finalCapture != null)
			{
				// Boolean.ToString gives "True" or "False" with a capital first letter, and that
				// exact text is both sent and hashed.
				parameters.Add(new RequestEntry { Key = FINAL_CAPTURE_REQ, Value = this.finalCapture.ToString() });
			}
			if (kassenzeichen != null)
			{
				parameters.Add(new RequestEntry { Key = KASSENZEICHEN_REQ, Value = this.kassenzeichen });
			}
		}

		/// <summary>
		/// A missing reply member becomes null, and a value of the wrong type is wrapped as
		/// PelroFenException.
		/// </summary>
		public GiropayCaptureResponse execute()
		{
			JObject jsonObject = executeRequest();
			String referenceRes = null;
			String merchantTxId = null;
			String backendTxId = null;
			int? amount = null;
			String currency = null;
			int? resultPayment = null;

			try
			{
				referenceRes = JsonTools.getString(jsonObject, REFERENCE_RES);
				merchantTxId = JsonTools.getString(jsonObject, MERCHANT_TX_ID_RES);
				backendTxId = JsonTools.getString(jsonObject, BACKEND_TX_ID_RES);
				amount = JsonTools.getInt(jsonObject, AMOUNT_RES);
				currency = JsonTools.getString(jsonObject, CURRENCY_RES);
				resultPayment = JsonTools.getInt(jsonObject, RESULT_PAYMENT_RES);
			}
			catch (Exception e)
			{
				throw new PelroFenException("Error parsing HTTP response", e);
			}
			return new GiropayCaptureResponse(referenceRes, merchantTxId, backendTxId, amount, currency, resultPayment);
		}

		/// <summary>
		/// Serves as the log prefix, e.g. [GiropayCapture-Request].
		/// </summary>
		public override string ToString()
		{
			StringBuilder logMessage = new StringBuilder();
			logMessage.Append("GiropayCapture");
			return logMessage.ToString();
		}
	}
}
