/*
 * Builds and sends a payment transaction request. The constructor checks and stores the caller's
 * values. The two overrides give the PelroFenRequest base its endpoint URL and its key/value list.
 * execute calls executeRequest and copies reference and redirect from the JSON reply into a
 * DirektubwTransactionResponse. Because construction throws on bad input, every field that
 * addParameters reads has already passed its check.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using ObdeRix.PelroFen.Response;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// Corresponds to a DIRECTubw Transaction request.<br/>
    /// Mandatory fields are marked with *. If a mandatory field is missing, an exception will be thrown.
    /// </summary>
	public class DirektubwTransactionRequest : PelroFenRequest
	{
		/// <summary>
		/// This is the only non-null value the constructor accepts for type, and the comparison is
		/// case-sensitive, so "sale" is rejected.
		/// </summary>
		public const string SALE_TYPE = "SALE";

		/*
		 * HTPTP request-specific constants
		 */
		protected const string MERCHANT_TX_ID_REQ = "merchantTxId";
		protected const string AMOUNT_REQ = "amount";
		protected const string CURRENCY_REQ = "currency";
		protected const string PURPOSE_REQ = "purpose";
		protected const string TYPE_REQ = "type";
		protected const string URL_REDIRECT_REQ = "urlRedirect";
		protected const string URL_NOTIFY_REQ = "urlNotify";
		protected const string KASSENZEICHEN_REQ = "kassenzeichen";

		/*
		 * HTTP response-specific constants
		 */
		protected const string REFERENCE_RES = "reference";
		protected const string REDIRECT_RES = "redirect";

		/*
		 * Attributes
		 */
		protected string merchantTxId;
		protected Int32 amount;
		protected string currency;
		protected string purpose;
		protected string type;
		protected string urlRedirect;
		protected string urlNotify;
		protected string kassenzeichen;

		/*
		 * Constructor
		 */
		public DirektubwTransactionRequest(Project project, string merchantTxId, Int32 amount, string currency, string purpose, string type, string urlRedirect, string urlNotify, string kassenzeichen) : base(project)
		{
			// Checks run in parameter order and stop at the first failure, so if both merchantTxId
			// and currency are null the message names only merchantTxId. Failures throw plain
			// Exception, not PelroFenException.
			if(merchantTxId == null)
			{
				throw new Exception("'merchantTxId' is a mandatory field");
			}
			this.merchantTxId = merchantTxId;
			// amount is stored as given, so zero or a negative value passes the constructor.
			this.amount = amount;
			if(currency == null)
			{
				throw new Exception("'currency' is a mandatory field");
			}
			this.currency = currency;
			if(purpose == null)
			{
				throw new Exception("'purpose' is a mandatory field");
			}
			this.purpose = purpose;
			// type is optional: null passes and is later left out of the request, while any
			// non-null value other than SALE_TYPE throws.
			if(type != null && !type.Equals(SALE_TYPE))
			{
				throw new Exception("'type' is unknown");
			}
			this.type = type;
			if(urlRedirect == null)
			{
				throw new Exception("'urlRedirect' is a mandatory field");
			}
			this.urlRedirect = urlRedirect;
			if(urlNotify == null)
			{
				throw new Exception("'urlNotify' is a mandatory field");
			}
			this.urlNotify = urlNotify;
			// kassenzeichen has no check; when it is null it is simply left out of the parameters.
			this.kassenzeichen = kassenzeichen;
		}

		/*
		 * Implementation of abstract methods
		 */
		protected override string getRequestUrl()
		{
			// The endpoint comes from the merchant's URL provider, reached through the project
			// passed to the constructor.
			return getProject().getMerchant().getPelroFenUrlProvider().getDirektubwTransactionUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			parameters.Add(new PelroFenRequest.RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = merchantTxId });
			// The integer is sent as its decimal text, so 1250 becomes "1250".
			parameters.Add(new PelroFenRequest.RequestEntry { Key = AMOUNT_REQ, Value = amount.ToString() });
			parameters.Add(new PelroFenRequest.RequestEntry { Key = CURRENCY_REQ, Value = currency });
			parameters.Add(new PelroFenRequest.RequestEntry { Key = PURPOSE_REQ, Value = purpose });
			// Optional entries are added only when set, so the list holds six entries with neither
			// optional field and eight with both type and kassenzeichen.
			if(type != null)
			{
				parameters.Add(new PelroFenRequest.RequestEntry { Key = TYPE_REQ, Value = type });
			}
			parameters.Add(new PelroFenRequest.RequestEntry { Key = URL_REDIRECT_REQ, Value = urlRedirect });
			parameters.Add(new PelroFenRequest.RequestEntry { Key = URL_NOTIFY_REQ, Value = urlNotify });
			if(kassenzeichen != null)
			{
				parameters.Add(new PelroFenRequest.RequestEntry { Key = KASSENZEICHEN_REQ, Value = kassenzeichen });
			}
		}

		/*
		 * Execution of the transaction request
		 * Throws a PelroFenExpcetion if anything bad happens
		 */
		public DirektubwTransactionResponse execute()
		{
			// executeRequest sits outside the try, so its own failures reach the caller unwrapped.
			// Only errors while reading the fields below become a PelroFenException, with the
			// original as the inner exception.
			JObject jsonObject = executeRequest();
			string reference = null;
			string redirect = null;
			try
			{
				reference = JsonTools.getString(jsonObject, REFERENCE_RES);
				redirect = JsonTools.getString(jsonObject, REDIRECT_RES);
			}
			catch(Exception exception)
			{
				throw new PelroFenException("Error parsing HTTP response", exception);
			}
			return new DirektubwTransactionResponse(reference, redirect);
		}

		/*
		 * Class toString()
		 */
		override public String ToString()
		{
			// Returns a fixed label for the request kind; no field values appear in it.
			System.Text.StringBuilder stb = new System.Text.StringBuilder();
			stb.Append("DirektubwTransaction");
			return stb.ToString();
		}
	}
}
