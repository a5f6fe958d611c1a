/*
 * Starts a DirektÜbw payment and turns the server's reply into a reference and a redirect target.
 * The constructor checks and stores the payment fields. getRequestUrl takes this payment's
 * endpoint from the merchant's URL provider. addParameters copies the stored fields into a
 * key/value list, leaving out type and kassenzeichen when they are null. execute calls the
 * inherited executeRequest, reads two string fields from the JSON object it returns, and wraps any
 * read failure in a PelroFenException; the fields are set once in the constructor and only
 * read after that.
 */
using System;
using System.Collections.Generic;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	/// <summary>
	/// The DirektubwTransactionRequest class implements the "DirektÜbw-Transaction" request.
	/// </summary>
	public class DirektubwTransactionRequest : PelroFenRequest
	{
		/// <summary>
		/// This is the only value accepted for type. string.Equals compares ordinally and is
		/// case-sensitive, so "sale" or "Sale" is rejected.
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
		/// Constructs initial 'DirektÜbw Transaction' Request.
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
		public DirektubwTransactionRequest(Project project, string merchantTxId, int amount, string currency,
			string purpose, string type, string urlRedirect, string urlNotify, string kassenzeichen) : base(project)
		{
			// Mandatory fields are tested only for null, so an empty string passes. The first null
			// met throws a plain Exception, and the constructor then returns no object.
			if (null == merchantTxId)
				throw new Exception("'merchantTxId' is a mandatory field");

			this.merchantTxId = merchantTxId;
			// The amount is not range-checked: zero or a negative value is stored and sent as
			// given.
			this.amount = amount;

			if (null == currency)
				throw new Exception("'currency' is a mandatory field");

			this.currency = currency;

			if (null == purpose)
				throw new Exception("'purpose' is a mandatory field");

			this.purpose = purpose;

			// type is optional. Null is accepted and left out of the request, while any other
			// value must be exactly "SALE".
			if (null != type && false == type.Equals(SALE_TYPE))
				throw new Exception("'type' is unknown");

			this.type = type;

			if (null == urlRedirect)
				throw new Exception("'urlRedirect' is a mandatory field");

			this.urlRedirect = urlRedirect;

			if (null == urlNotify)
				throw new Exception("'urlNotify' is a mandatory field");

			this.urlNotify = urlNotify;
			// kassenzeichen is stored as given, null included, with no length check.
			this.kassenzeichen = kassenzeichen;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider()
				.getDirektubwTransactionUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry {Key = MERCHANT_TX_ID_REQ, Value = merchantTxId});
			// int.ToString writes the value as plain digits, e.g. 1999 becomes "1999".
			parameters.Add(new RequestEntry {Key = AMOUNT_REQ, Value = amount.ToString()});
			parameters.Add(new RequestEntry {Key = CURRENCY_REQ, Value = currency});
			parameters.Add(new RequestEntry {Key = PURPOSE_REQ, Value = purpose});

			// Entries are added in a fixed order; type is sent only when the caller supplied one.
			if (null != type)
				parameters.Add(new RequestEntry {Key = TYPE_REQ, Value = type});

			parameters.Add(new RequestEntry {Key = URL_REDIRECT_REQ, Value = urlRedirect});
			parameters.Add(new RequestEntry {Key = URL_NOTIFY_REQ, Value = urlNotify});

			if (null != kassenzeichen)
				parameters.Add(new RequestEntry {Key = KASSENZEICHEN_REQ, Value = kassenzeichen});
		}

		/// <summary>
		/// Execution of 'DirektÜbw Transaction' Request.
		/// </summary>
		/// <returns>The answer from PelroFen as a DirektubwTransactionResponse object</returns>
		public DirektubwTransactionResponse execute()
		{
			JObject jsonResponse = executeRequest();

			string reference;
			string redirect;

			try
			{
				// If reading either field throws, that exception is rethrown as a
				// PelroFenException with the original kept as its inner exception.
				reference = JsonTools.getString(jsonResponse, REFERENCE_RES);
				redirect = JsonTools.getString(jsonResponse, REDIRECT_RES);
			}
			catch (Exception e)
			{
				throw new PelroFenException("Error parsing HTTP response", e);
			}

			return new DirektubwTransactionResponse(reference, redirect);
		}

		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("DirektubwTransaction");

			return sb.ToString();
		}
	}
}
