/*
 * Builds a refund request for an earlier buy-now-pay-later transaction. The constructor checks
 * merchantTxId, currency and reference for null and stores the rest, including an int amount.
 * addParameters lists the four mandatory entries and includes each optional one only when
 * non-null. execute sends the request through executeRequest and maps the JSON reply into a
 * KlarnaRefundResponse.
 */
namespace ObdeRix.PelroFen.Request
{
	public class KlarnaRefundRequest : PelroFenRequest
	{
		protected string merchantTxId;

		/// <summary>
		/// The amount is a plain int and addParameters always sends it.
		/// </summary>
		protected int amount;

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
		/// The three null checks run in parameter order, so only the first missing field is
		/// reported. purpose, kassenzeichen, basket and shippingInfo may be null.
		/// </summary>
		public KlarnaRefundRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string reference, string kassenzeichen, string basket, string shippingInfo)
			: base(project)
		{
			if (merchantTxId == null)
			{
				throw new System.Exception("'merchantTxId' is a mandatory field");
			}
			this.merchantTxId = merchantTxId;
			this.amount = amount;
			if (currency == null)
			{
				throw new System.Exception("'currency' is a mandatory field");
			}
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
			return getProject().getMerchant().getPelroFenUrlProvider().getKlarnaRefundUrl();
		}

		/// <summary>
		/// The entry order is fixed: merchantTxId, amount, currency, purpose when set, reference,
		/// and then the optional trailing fields. For example, an amount of 150 goes out as "150".
		/// </summary>
		protected override void addParameters(System.Collections.Generic.List<RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry
			{
				Key = "merchantTxId",
				Value = merchantTxId
			});
			parameters.Add(new RequestEntry
			{
				Key = "amount",
				Value = amount.ToString()
			});
			parameters.Add(new RequestEntry
			{
				Key = "currency",
				Value = currency
			});
			if (purpose != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "purpose",
					Value = purpose
				});
			}
			parameters.Add(new RequestEntry
			{
				Key = "reference",
				Value = reference
			});
			// kassenzeichen, basket and shippingInfo are each skipped when null, so the key is
			// absent rather than empty.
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

		public Response.KlarnaRefundResponse execute()
		{
			Newtonsoft.Json.Linq.JObject json = executeRequest();
			string reference = null;
			string referenceParent = null;
			string merchantTxId = null;
			string backendTxId = null;
			// Nullable because getInt returns int? here. A reply field that comes back without a
			// value stays null in the response.
			int? amount = null;
			string currency = null;
			int? resultPayment = null;
			// Any exception while reading these fields becomes a PelroFenException, with the
			// original kept as its inner exception.
			try
			{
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
				throw new PelroFenException("Error parsing HTTP response", inner);
			}
			return new Response.KlarnaRefundResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
		}

		/// <summary>
		/// Returns a fixed label without any of the stored values.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("KlarnaRefund");
			return stringBuilder.ToString();
		}
	}
}
