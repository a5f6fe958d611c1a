/*
 * Builds a cancel request for an earlier mobile-wallet payment. Only merchantTxId and reference
 * are mandatory, and amount, currency and the other fields are sent only when set. execute parses
 * the reply into an ApplePayCancelResponse with references, transaction ids, amount, currency and
 * a result code.
 */
namespace ObdeRix.PelroFen.Request
{
	public class ApplePayCancelRequest : PelroFenRequest
	{
		protected string merchantTxId;

		/// <summary>
		/// Nullable, so the cancel can omit the amount entry entirely.
		/// </summary>
		protected int? amount;

		protected string currency;

		protected string purpose;

		protected string reference;

		protected string kassenzeichen;

		protected string basket;

		protected string shippingInfo;

		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";

		protected const string AMOUNT_REQ = "amount";

		protected const string CURRENCY_REQ = "currency";

		protected const string PURPOSE_REQ = "purpose";

		protected const string REFERENCE_REQ = "reference";

		protected const string KASSENZEICHEN_REQ = "kassenzeichen";

		protected const string BASKET_REQ = "basket";

		protected const string SHIPPINGINFO_REQ = "shippingInfo";

		protected const string REFERENCE_RES = "reference";

		protected const string REFERENCE_PARENT_RES = "referenceParent";

		protected const string MERCHANT_TX_ID_RES = "merchantTxId";

		protected const string BACKEND_TX_ID_RES = "backendTxId";

		protected const string AMOUNT_RES = "amount";

		protected const string CURRENCY_RES = "currency";

		protected const string RESULT_PAYMENT_RES = "resultPayment";

		/// <summary>
		/// Only merchantTxId and then reference are checked for null. A null amount, currency,
		/// purpose, kassenzeichen, basket or shippingInfo is accepted and stored as is.
		/// </summary>
		public ApplePayCancelRequest(Project project, string merchantTxId, int? amount, string currency, string purpose, string reference, string kassenzeichen, string basket, string shippingInfo)
			: base(project)
		{
			if (merchantTxId == null)
			{
				throw new System.Exception("'merchantTxId' is a mandatory field");
			}
			this.merchantTxId = merchantTxId;
			this.amount = amount;
			this.currency = currency;
			this.purpose = purpose;
			if (reference == null)
			{
				throw new System.Exception("'reference' is a mandatory field");
			}
			this.reference = reference;
			this.kassenzeichen = kassenzeichen;
			this.basket = basket;
			this.shippingInfo = shippingInfo;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider().getApplePayCancelUrl();
		}

		protected override void addParameters(System.Collections.Generic.List<RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry
			{
				Key = "merchantTxId",
				Value = merchantTxId
			});
			// HasValue decides whether the key appears. An amount of 1200 is sent as "1200", and
			// null sends no amount key.
			if (amount.HasValue)
			{
				parameters.Add(new RequestEntry
				{
					Key = "amount",
					Value = amount.ToString()
				});
			}
			// currency is independent of amount, so either one can be sent without the other.
			if (currency != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "currency",
					Value = currency
				});
			}
			if (purpose != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "purpose",
					Value = purpose
				});
			}
			// reference is always sent, because the constructor rejected null.
			parameters.Add(new RequestEntry
			{
				Key = "reference",
				Value = reference
			});
			if (kassenzeichen != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "kassenzeichen",
					Value = kassenzeichen
				});
			}
			if (basket != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "basket",
					Value = basket
				});
			}
			if (shippingInfo != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "shippingInfo",
					Value = shippingInfo
				});
			}
		}

		public Response.ApplePayCancelResponse execute()
		{
			Newtonsoft.Json.Linq.JObject json = executeRequest();
			// These locals are left unassigned on purpose: the catch always throws, so the return
			// is reached only after the whole try block has assigned them.
			string reference;
			string referenceParent;
			string merchantTxId;
			string backendTxId;
			int? amount;
			string currency;
			int? resultPayment;
			try
			{
				// Every field is read with getString or getInt, never with getMandString. Any
				// exception raised by a read leaves through the catch below.
				reference = JsonTools.getString(json, "reference");
				referenceParent = JsonTools.getString(json, "referenceParent");
				merchantTxId = JsonTools.getString(json, "merchantTxId");
				backendTxId = JsonTools.getString(json, "backendTxId");
				amount = JsonTools.getInt(json, "amount");
				currency = JsonTools.getString(json, "currency");
				resultPayment = JsonTools.getInt(json, "resultPayment");
			}
			catch (System.Exception inner)
			{
				// Keeps the original parsing exception as the inner exception of
				// PelroFenException.
				throw new PelroFenException("Error parsing HTTP response", inner);
			}
			return new Response.ApplePayCancelResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
		}

		/// <summary>
		/// Returns a fixed label without any stored data.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("ApplePayCancel");
			return stringBuilder.ToString();
		}
	}
}
