/*
 * Builds a capture request for an earlier buy-now-pay-later transaction. The constructor requires
 * merchantTxId, currency and reference and takes a non-nullable amount. addParameters always sends
 * those four and adds purpose, kassenzeichen, basket and shippingInfo only when they are non-null.
 * execute reads seven reply fields into a KlarnaCaptureResponse and wraps any parsing failure in
 * PelroFenException.
 */
namespace ObdeRix.PelroFen.Request
{
	public class KlarnaCaptureRequest : PelroFenRequest
	{
		protected string merchantTxId;

		/// <summary>
		/// Non-nullable, so every capture sends an explicit amount, including 0.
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
		/// Checks run in order: merchantTxId, then currency, then reference. The first null one
		/// throws, so with merchantTxId = "T1", currency = null and reference = null the message
		/// names currency.
		/// </summary>
		public KlarnaCaptureRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string reference, string kassenzeichen, string basket, string shippingInfo)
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
			return getProject().getMerchant().getPelroFenUrlProvider().getKlarnaCaptureUrl();
		}

		/// <summary>
		/// The mandatory entries come first and in fixed positions. The amount is sent as its
		/// decimal text, for example 2500 as "2500".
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
			// An optional value is sent only when it is non-null. An empty string is not null, so
			// it is still sent.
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

		public Response.KlarnaCaptureResponse execute()
		{
			Newtonsoft.Json.Linq.JObject json = executeRequest();
			// These locals start as null, and the catch always throws, so a response is built only
			// when every field has been read.
			string reference = null;
			string referenceParent = null;
			string merchantTxId = null;
			string backendTxId = null;
			int? amount = null;
			string currency = null;
			int? resultPayment = null;
			try
			{
				reference = JsonTools.getString(json, "reference");
				referenceParent = JsonTools.getString(json, "referenceParent");
				merchantTxId = JsonTools.getString(json, "merchantTxId");
				backendTxId = JsonTools.getString(json, "backendTxId");
				// amount and resultPayment come back as nullable ints, so a reply without them can
				// still yield a response with null values.
				amount = JsonTools.getInt(json, "amount");
				currency = JsonTools.getString(json, "currency");
				resultPayment = JsonTools.getInt(json, "resultPayment");
			}
			catch (System.Exception inner)
			{
				throw new PelroFenException("Error parsing HTTP response", inner);
			}
			return new Response.KlarnaCaptureResponse(reference, referenceParent, merchantTxId, backendTxId, amount, currency, resultPayment);
		}

		/// <summary>
		/// Returns a fixed label with no field values.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("KlarnaCapture");
			return stringBuilder.ToString();
		}
	}
}
