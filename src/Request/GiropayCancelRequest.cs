/*
 * Cancels an earlier transaction named by merchantTxId and reference. Both are required in the
 * constructor and are sent in that order after merchantId and projectId, so the signed values run
 * merchantId, projectId, merchantTxId, reference. execute runs the shared request and maps the
 * reply members, each of them optional, into a GiropayCancelResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	public class GiropayCancelRequest : PelroFenRequest
	{
		#region constants

		protected const string MERCHANT_TX_ID_REQ = "merchantTxId"; // giropay
		protected const string REFERENCE_REQ = "reference"; // giropay
		protected const string REFERENCE_RES = "reference"; // giropay
		protected const string REFERENCE_PARENT_RES = "referenceParent"; // giropay
		protected const string MERCHANT_TX_ID_RES = "merchantTxId"; // giropay
		protected const string BACKEND_TX_ID_RES = "backendTxId"; // giropay
		protected const string AMOUNT_RES = "amount"; // giropay
		protected const string CURRENCY_RES = "currency"; // giropay
		protected const string RESULT_PAYMENT_RES = "resultPayment"; // giropay

		#endregion

		protected String merchantTxId;
		protected String reference;



		/// <summary>
		/// Both null checks run before any network call. A throw on a null reference leaves no
		/// usable object, even though merchantTxId was already stored.
		/// </summary>
		public GiropayCancelRequest(Project project, String merchantTxId, String reference)
			: base(project)
		{
			if (merchantTxId == null)
			{
				throw new Exception("'merchantTxId' is a mandatory field");
			}
			this.merchantTxId = merchantTxId;
			if (reference == null)
			{
				throw new Exception("'reference' is a mandatory field");
			}
			this.reference = reference;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider().getGiropayCancelUrl();
		}

		protected override void addParameters(List<RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = this.merchantTxId });
			parameters.Add(new RequestEntry { Key = REFERENCE_REQ, Value = this.reference });
		}

		/// <summary>
		/// A missing reply member becomes null. A value of the wrong type, or a non-numeric amount
		/// or resultPayment string, is wrapped as PelroFenException.
		/// </summary>
		public GiropayCancelResponse execute()
		{
			JObject jsonObject = executeRequest();
			// These locals need no initial values: the catch always throws, so the return is
			// reached only after every assignment in the try.
			String referenceRes;
			String referenceParent;
			String merchantTxId;
			string backendTxId;
			int? amount;
			String currency;
			int? resultPayment;

			try
			{
				referenceRes = JsonTools.getString(jsonObject, REFERENCE_RES);
				referenceParent = JsonTools.getString(jsonObject, REFERENCE_PARENT_RES);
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
			return new GiropayCancelResponse(referenceRes, referenceParent, merchantTxId, backendTxId, amount, currency, 
				resultPayment);
		}

		/// <summary>
		/// Serves as the log prefix, e.g. [GiropayCancel-Request].
		/// </summary>
		public override string ToString()
		{
			StringBuilder logMessage = new StringBuilder();
			logMessage.Append("GiropayCancel");
			return logMessage.ToString();
		}
	}
}
