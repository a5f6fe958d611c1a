/*
 * Starts a Wero payment and maps the server's JSON reply to a reference and a redirect target. The
 * constructor validates and stores the fields, and getRequestUrl returns the Wero transaction
 * endpoint from the merchant's URL provider. addParameters lists the stored values as key/value
 * entries and omits type and kassenzeichen when they are null. execute calls the inherited
 * executeRequest and reads two strings from the returned JSON object. Any failure while reading
 * them becomes a PelroFenException. Fields are written only in the constructor.
 */
using System;
using System.Collections.Generic;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	/// <summary>
	/// The WeroTransactionRequest class implements the "Wero-Transaction" request.
	/// </summary>
	public class WeroTransactionRequest : PelroFenRequest
	{
		/// <summary>
		/// The sole accepted type. The comparison is ordinal and case-sensitive, so only the exact
		/// text "SALE" passes.
		/// </summary>
		public const string SALE_TYPE = "SALE";

		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
		protected const string AMOUNT_REQ = "amount";
		protected const string CURRENCY_REQ = "currency";
		protected const string PURPOSE_REQ = "purpose";
		protected const string TYPE_REQ = "type";
		protected const string URL_REDIRECT_REQ = "urlRedirect";
		protected const string URL_NOTIFY_REQ = "urlNotify";
		protected const string KASSENZEICHEN_REQ = "kassenzeichen";

		protected const string REFERENCE_RES = "reference";
		protected const string REDIRECT_RES = "redirect";

		protected string merchantTxId;
		protected int amount;
		protected string currency;
		protected string purpose;
		protected string type;
		protected string urlRedirect;
		protected string urlNotify;
		protected string kassenzeichen;

		/// <summary>
		/// Constructs initial 'Wero Transaction' Request.
		/// </summary>
		/// <param name="project">The Project object</param>
		/// <param name="merchantTxId">An unique transaction identifier</param>
		/// <param name="amount">The amount</param>
		/// <param name="currency">The currency</param>
		/// <param name="purpose">The purpose</param>
		/// <param name="type">Only 'SALE' is supported</param>
		/// <param name="urlRedirect">Redirect to the shop</param>
		/// <param name="urlNotify">Call the shop</param>
		/// <param name="kassenzeichen">A reference up to 15 alpha-numeric characters</param>
		public WeroTransactionRequest(Project project, string merchantTxId, int amount, string currency,
			string purpose, string type, string urlRedirect, string urlNotify, string kassenzeichen) : base(project)
		{
			// Each required field is checked only against null, so "" is accepted. The first null
			// found throws a plain Exception.
			if (null == merchantTxId)
				throw new Exception("'merchantTxId' is a mandatory field");

			this.merchantTxId = merchantTxId;
			// No range check is applied: 0 or a negative amount is kept and later sent as its
			// decimal string.
			this.amount = amount;

			if (null == currency)
				throw new Exception("'currency' is a mandatory field");

			this.currency = currency;

			if (null == purpose)
				throw new Exception("'purpose' is a mandatory field");

			this.purpose = purpose;

			// A null type is allowed and simply not sent. A non-null type other than "SALE"
			// throws.
			if (null != type && false == type.Equals(SALE_TYPE))
				throw new Exception("'type' is unknown");

			this.type = type;

			if (null == urlRedirect)
				throw new Exception("'urlRedirect' is a mandatory field");

			this.urlRedirect = urlRedirect;

			if (null == urlNotify)
				throw new Exception("'urlNotify' is a mandatory field");

			this.urlNotify = urlNotify;
			// kassenzeichen may be null; it is stored without any length or character check.
			this.kassenzeichen = kassenzeichen;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider()
				.getWeroTransactionUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry {Key = MERCHANT_TX_ID_REQ, Value = merchantTxId});
			// The int is sent as its digit string, e.g. 2500 is sent as "2500".
			parameters.Add(new RequestEntry {Key = AMOUNT_REQ, Value = amount.ToString()});
			parameters.Add(new RequestEntry {Key = CURRENCY_REQ, Value = currency});
			parameters.Add(new RequestEntry {Key = PURPOSE_REQ, Value = purpose});

			// Optional entries are added only when non-null, so they are absent from the list
			// rather than sent empty.
			if (null != type)
				parameters.Add(new RequestEntry {Key = TYPE_REQ, Value = type});

			parameters.Add(new RequestEntry {Key = URL_REDIRECT_REQ, Value = urlRedirect});
			parameters.Add(new RequestEntry {Key = URL_NOTIFY_REQ, Value = urlNotify});

			if (null != kassenzeichen)
				parameters.Add(new RequestEntry {Key = KASSENZEICHEN_REQ, Value = kassenzeichen});
		}

		/// <summary>
		/// Execution of 'Wero Transaction' Request.
		/// </summary>
		/// <returns>The answer from PelroFen as a WeroTransactionResponse object</returns>
		public WeroTransactionResponse execute()
		{
			JObject jsonResponse = executeRequest();

			string reference;
			string redirect;

			try
			{
				// Both fields are read inside the try block, so an error from either is wrapped in
				// a PelroFenException that keeps the cause as its inner exception.
				reference = JsonTools.getString(jsonResponse, REFERENCE_RES);
				redirect = JsonTools.getString(jsonResponse, REDIRECT_RES);
			}
			catch (Exception e)
			{
				throw new PelroFenException("Error parsing HTTP response", e);
			}

			return new WeroTransactionResponse(reference, redirect);
		}

		/// <summary>
		/// Returns only the fixed request name, so any log built from it shows no field values.
		/// </summary>
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("WeroTransaction");

			return sb.ToString();
		}
	}
}
