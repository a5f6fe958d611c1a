/*
 * Starts a BlueCode payment and turns the server's JSON reply into a reference and a redirect
 * target. The constructor requires merchantTxId, currency, purpose, urlRedirect and urlNotify to
 * be non-null and keeps kassenzeichen optional. getRequestUrl takes the BlueCode transaction
 * endpoint from the merchant's URL provider. addParameters adds the stored fields as key/value
 * entries, adding kassenzeichen only when it is set. execute calls the inherited executeRequest,
 * reads two strings, and reports read failures as a PelroFenException.
 */
using System;
using System.Collections.Generic;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	/// <summary>
	/// The BlueCodeTransactionRequest class implements the "BlueCode-Transaction" request.
	/// </summary>
	public class BlueCodeTransactionRequest : PelroFenRequest
	{
		public const int WIEDERKEHRENDE_ZAHLUNG_NEIN = 0;
		public const int WIEDERKEHRENDE_ZAHLUNG_JA = 1;

		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
		protected const string AMOUNT_REQ = "amount";
		protected const string CURRENCY_REQ = "currency";
		protected const string PURPOSE_REQ = "purpose";
		protected const string URL_REDIRECT_REQ = "urlRedirect";
		protected const string URL_NOTIFY_REQ = "urlNotify";
		protected const string KASSENZEICHEN_REQ = "kassenzeichen";

		protected const string REFERENCE_RES = "reference";
		protected const string REDIRECT_RES = "redirect";

		protected string merchantTxId;
		protected int amount;
		protected string currency;
		protected string purpose;
		protected string urlRedirect;
		protected string urlNotify;
		protected string kassenzeichen;

		/// <summary>
		/// Constructs initial 'BlueCode Transaction' Request.
		/// </summary>
		/// <param name="project">The Project object</param>
		/// <param name="merchantTxId">An unique transaction identifier</param>
		/// <param name="amount">The amount</param>
		/// <param name="currency">The currency</param>
		/// <param name="purpose">The purpose</param>
		/// <param name="urlRedirect">Redirect to the shop</param>
		/// <param name="urlNotify">Call the shop</param>
		/// <param name="kassenzeichen">A reference up to 15 alpha-numeric characters</param>
		public BlueCodeTransactionRequest(Project project, string merchantTxId, int amount,
			string currency, string purpose, string urlRedirect, string urlNotify,
			string kassenzeichen) : base(project)
		{
			// Required fields are checked only for null, so an empty string is accepted.
			// Validation stops at the first null with a plain Exception.
			if (null == merchantTxId)
				throw new Exception("'merchantTxId' is a mandatory field");

			this.merchantTxId = merchantTxId;
			// The amount is not validated: 0 or a negative number is stored and sent as given.
			this.amount = amount;

			if (null == currency)
				throw new Exception("'currency' is a mandatory field");

			this.currency = currency;

			if (null == purpose)
				throw new Exception("'purpose' is a mandatory field");

			this.purpose = purpose;

			if (null == urlRedirect)
				throw new Exception("'urlRedirect' is a mandatory field");

			this.urlRedirect = urlRedirect;

			if (null == urlNotify)
				throw new Exception("'urlNotify' is a mandatory field");

			this.urlNotify = urlNotify;
			// kassenzeichen may be null and is kept as given, with no length check.
			this.kassenzeichen = kassenzeichen;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider()
				.getBlueCodeTransactionUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry {Key = MERCHANT_TX_ID_REQ, Value = merchantTxId});
			// The int becomes a plain digit string, e.g. 1050 becomes "1050".
			parameters.Add(new RequestEntry {Key = AMOUNT_REQ, Value = amount.ToString()});
			parameters.Add(new RequestEntry {Key = CURRENCY_REQ, Value = currency});
			// There is no type field here; purpose and both URLs are always sent, since the
			// constructor has made sure they are non-null.
			parameters.Add(new RequestEntry {Key = PURPOSE_REQ, Value = purpose});

			parameters.Add(new RequestEntry {Key = URL_REDIRECT_REQ, Value = urlRedirect});
			parameters.Add(new RequestEntry {Key = URL_NOTIFY_REQ, Value = urlNotify});

			// kassenzeichen is the only optional entry and is left out when null.
			if (null != kassenzeichen)
				parameters.Add(new RequestEntry {Key = KASSENZEICHEN_REQ, Value = kassenzeichen});
		}

		/// <summary>
		/// Execution of 'BlueCode Transaction' Request.
		/// </summary>
		/// <returns>The answer from PelroFen as a BlueCodeTransactionResponse object</returns>
		public BlueCodeTransactionResponse execute()
		{
			JObject jsonResponse = executeRequest();

			string reference;
			string redirect;

			try
			{
				// Any exception from either read is rethrown as a PelroFenException with the
				// original as its inner exception.
				reference = JsonTools.getString(jsonResponse, REFERENCE_RES);
				redirect = JsonTools.getString(jsonResponse, REDIRECT_RES);
			}
			catch (Exception e)
			{
				throw new PelroFenException("Error parsing HTTP response", e);
			}

			return new BlueCodeTransactionResponse(reference, redirect);
		}

		/// <summary>
		/// Returns only the request name, without any field values.
		/// </summary>
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("BlueCodeTransaction");

			return sb.ToString();
		}
	}
}
