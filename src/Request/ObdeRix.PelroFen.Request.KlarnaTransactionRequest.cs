/*
 * Starts a buy-now-pay-later transaction. The constructor validates the mandatory fields and
 * restricts type to one of two literal values. addParameters sends the mandatory entries always
 * and the optional ones only when non-null. execute reads a reference and a redirect value from
 * the reply into a KlarnaTransactionResponse. The endpoint comes from the project's merchant URL
 * provider, like the sibling requests.
 */
namespace ObdeRix.PelroFen.Request
{
	public class KlarnaTransactionRequest : PelroFenRequest
	{
		/// <summary>
		/// The only two type values the constructor accepts.
		/// </summary>
		protected const string SALE_TYPE = "SALE";

		protected const string AUTH_TYPE = "AUTH";

		protected string merchantTxId;

		/// <summary>
		/// A plain int, so it is always sent, including 0.
		/// </summary>
		protected int amount;

		protected string currency;

		protected string purpose;

		protected string type;

		protected string urlRedirect;

		protected string urlNotify;

		protected string locale;

		protected string billingAddress;

		protected string shippingAddress;

		protected string customerInfo;

		protected string basket;

		protected string kassenzeichen;

		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";

		protected const string AMOUNT_REQ = "amount";

		protected const string CURRENCY_REQ = "currency";

		protected const string PURPOSE_REQ = "purpose";

		protected const string TYPE_REQ = "type";

		protected const string URL_REDIRECT_REQ = "urlRedirect";

		protected const string URL_NOTIFY_REQ = "urlNotify";

		protected const string LOCALE_REQ = "locale";

		protected const string BILLINGADDRESS_REQ = "billingAddress";

		protected const string SHIPPINGADDRESS_REQ = "shippingAddress";

		protected const string CUSTOMERINFO_REQ = "customerInfo";

		protected const string BASKET_REQ = "basket";

		protected const string KASSENZEICHEN_REQ = "kassenzeichen";

		protected const string REFERENCE_RES = "reference";

		protected const string REDIRECT_RES = "redirect";

		/// <summary>
		/// Mandatory, in check order: merchantTxId, currency, purpose, urlRedirect, urlNotify and
		/// basket. type is validated between purpose and urlRedirect. locale, billingAddress,
		/// shippingAddress, customerInfo and kassenzeichen may be null.
		/// </summary>
		public KlarnaTransactionRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string type, string urlRedirect, string urlNotify, string locale, string billingAddress, string shippingAddress, string customerInfo, string basket, string kassenzeichen)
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
			if (purpose == null)
			{
				throw new System.Exception("'purpose' is a mandatory field");
			}
			this.purpose = purpose;
			// A null type passes and is later left out of the parameters. Equals on string
			// compares ordinally and is case-sensitive, so "SALE" and "AUTH" pass, while "sale" or
			// "Auth" throw "'type' is unknown".
			if (type != null && !type.Equals("SALE") && !type.Equals("AUTH"))
			{
				throw new System.Exception("'type' is unknown");
			}
			this.type = type;
			if (urlRedirect == null)
			{
				throw new System.Exception("'urlRedirect' is a mandatory field");
			}
			this.urlRedirect = urlRedirect;
			if (urlNotify == null)
			{
				throw new System.Exception("'urlNotify' is a mandatory field");
			}
			this.urlNotify = urlNotify;
			this.locale = locale;
			this.billingAddress = billingAddress;
			this.shippingAddress = shippingAddress;
			this.customerInfo = customerInfo;
			// basket is mandatory here, unlike the capture, refund and cancel requests, where it
			// is optional.
			if (basket == null)
			{
				throw new System.Exception("'basket' is a mandatory field");
			}
			this.basket = basket;
			this.kassenzeichen = kassenzeichen;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider().getKlarnaTransactionUrl();
		}

		/// <summary>
		/// Mandatory entries are added unconditionally, and the optional ones are inserted at fixed
		/// positions between them. For example, an amount of 4990 is sent as "4990".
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
			parameters.Add(new RequestEntry
			{
				Key = "purpose",
				Value = purpose
			});
			// type is sent only when given, so with a null type the request carries no type key.
			if (type != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "type",
					Value = type
				});
			}
			parameters.Add(new RequestEntry
			{
				Key = "urlRedirect",
				Value = urlRedirect
			});
			parameters.Add(new RequestEntry
			{
				Key = "urlNotify",
				Value = urlNotify
			});
			if (locale != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "locale",
					Value = locale
				});
			}
			if (billingAddress != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "billingAddress",
					Value = billingAddress
				});
			}
			if (shippingAddress != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "shippingAddress",
					Value = shippingAddress
				});
			}
			if (customerInfo != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "customerInfo",
					Value = customerInfo
				});
			}
			// basket is always added, because the constructor already rejected null.
			parameters.Add(new RequestEntry
			{
				Key = "basket",
				Value = basket
			});
			if (kassenzeichen != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "kassenzeichen",
					Value = kassenzeichen
				});
			}
		}

		public Response.KlarnaTransactionResponse execute()
		{
			Newtonsoft.Json.Linq.JObject json = executeRequest();
			string reference = null;
			string redirect = null;
			// Unlike the bank-transfer payment, which uses getMandString, both fields here are
			// read with getString. Any exception while reading them is wrapped in
			// PelroFenException.
			try
			{
				reference = JsonTools.getString(json, "reference");
				redirect = JsonTools.getString(json, "redirect");
			}
			catch (System.Exception inner)
			{
				throw new PelroFenException("Error parsing HTTP response", inner);
			}
			return new Response.KlarnaTransactionResponse(reference, redirect);
		}

		/// <summary>
		/// Returns a fixed label and no field values.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("KlarnaTransaction");
			return stringBuilder.ToString();
		}
	}
}
