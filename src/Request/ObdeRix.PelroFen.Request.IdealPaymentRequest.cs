/*
 * Builds one bank-transfer payment request and turns the reply into a response object. The
 * constructor rejects null mandatory arguments and stores the values. addParameters writes them as
 * an ordered list of key/value entries, and getRequestUrl takes the endpoint from the project's
 * merchant URL provider. execute calls the base class's executeRequest, reads a reference and a
 * redirect value from the returned JSON object and wraps them in an IdealPaymentResponse.
 */
namespace ObdeRix.PelroFen.Request
{
	public class IdealPaymentRequest : PelroFenRequest
	{
		protected string merchantTxId;

		/// <summary>
		/// A plain int, so it cannot be left out: addParameters always sends it, even when it is 0.
		/// </summary>
		protected int amount;

		protected string currency;

		protected string purpose;

		protected string issuer;

		protected string urlRedirect;

		protected string urlNotify;

		protected string kassenzeichen;

		/// <summary>
		/// Wire names of the request parameters and response fields. addParameters and execute use
		/// the same strings as literals, so renaming a key means changing both the constant and the
		/// literal.
		/// </summary>
		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";

		protected const string AMOUNT_REQ = "amount";

		protected const string CURRENCY_REQ = "currency";

		protected const string PURPOSE_REQ = "purpose";

		protected const string ISSUER_REQ = "issuer";

		protected const string URL_REDIRECT_REQ = "urlRedirect";

		protected const string URL_NOTIFY_REQ = "urlNotify";

		protected const string KASSENZEICHEN_REQ = "kassenzeichen";

		protected const string REFERENCE_RES = "reference";

		protected const string REDIRECT_RES = "redirect";

		/// <summary>
		/// The checks run in parameter order and the first null argument ends construction. For
		/// example, currency = null together with purpose = null throws "'currency' is a mandatory
		/// field", and purpose is never checked. The amount and kassenzeichen arguments are not
		/// checked.
		/// </summary>
		public IdealPaymentRequest(Project project, string merchantTxId, int amount, string currency, string purpose, string issuer, string urlRedirect, string urlNotify, string kassenzeichen)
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
			if (issuer == null)
			{
				throw new System.Exception("'issuer' is a mandatory field");
			}
			this.issuer = issuer;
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
			this.kassenzeichen = kassenzeichen;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider().getIdealPaymentUrl();
		}

		/// <summary>
		/// Entries are appended in a fixed order, and every mandatory entry is added
		/// unconditionally. The amount is sent as its decimal text, so 1999 becomes "1999".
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
			parameters.Add(new RequestEntry
			{
				Key = "issuer",
				Value = issuer
			});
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
			// This is the only optional entry. When kassenzeichen is null the key is absent from
			// the request, not sent with an empty value.
			if (kassenzeichen != null)
			{
				parameters.Add(new RequestEntry
				{
					Key = "kassenzeichen",
					Value = kassenzeichen
				});
			}
		}

		public Response.IdealPaymentResponse execute()
		{
			Newtonsoft.Json.Linq.JObject json = executeRequest();
			string reference = null;
			string redirect = null;
			// Both fields are read with getMandString, while the other request classes read theirs
			// with getString. Any exception from either read is rethrown as PelroFenException,
			// with the original as its inner exception.
			try
			{
				reference = JsonTools.getMandString(json, "reference");
				redirect = JsonTools.getMandString(json, "redirect");
			}
			catch (System.Exception inner)
			{
				throw new PelroFenException("Error parsing HTTP response", inner);
			}
			return new Response.IdealPaymentResponse(reference, redirect);
		}

		/// <summary>
		/// Returns a fixed label and none of the stored field values.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("IdealPayment");
			return stringBuilder.ToString();
		}
	}
}
