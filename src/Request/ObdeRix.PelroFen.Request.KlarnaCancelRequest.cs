/*
 * Builds a cancel request for an earlier buy-now-pay-later transaction. The constructor requires
 * only merchantTxId and reference, and addParameters sends each other field only when it is set.
 * execute parses the reply into a KlarnaCancelResponse with references, transaction ids, amount,
 * currency and a result code.
 */
namespace ObdeRix.PelroFen.Request
{
	public class KlarnaCancelRequest : PelroFenRequest
	{
		protected string merchantTxId;

		/// <summary>
		/// Nullable, unlike the capture and refund classes, so a cancel can be sent without any
		/// amount entry.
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
		/// Only merchantTxId and reference are checked, in that order. The other six values are
		/// stored as given, including null.
		/// </summary>
		public KlarnaCancelRequest(Project project, string merchantTxId, int? amount, string currency, string purpose, string reference, string kassenzeichen, string basket, string shippingInfo)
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
			return getProject().getMerchant().getPelroFenUrlProvider().getKlarnaCancelUrl();
		}

		protected override void addParameters(System.Collections.Generic.List<RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry
			{
				Key = "merchantTxId",
				Value = merchantTxId
			});
			// The amount is added only when it has a value. For example, 500 is sent as "500", and
			// null adds no amount key at all.
			if (amount.HasValue)
			{
				parameters.Add(new RequestEntry
				{
					Key = "amount",
					Value = amount.ToString()
				});
			}
			// currency is optional here, so a cancel may send an amount with no currency.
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

		public Response.KlarnaCancelResponse execute()
		{
			Newtonsoft.Json.Linq.JObject json = executeRequest();
			// These locals need no starting value. The catch block always throws, so the return
			// statement is reached only after every assignment in the try block has run.
			string reference;
			string referenceParent;
			string merchantTxId;
			string backendTxId;
			int? amount;
			string currency;
			int? resultPayment;
			// amount and resultPayment are read as nullable ints. The other five fields are
			// strings.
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
				// Wraps any parsing failure and keeps the original exception as the inner
				// exception.
				throw new PelroFenException("Error parsing HTTP response", inner);
			}
			return new Response.KlarnaCancelResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
		}

		/// <summary>
		/// Returns a fixed label and no field values.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("KlarnaCancel");
			return stringBuilder.ToString();
		}
	}
}
