/*
 * Fetches the cardholder details (account holder, PAN, expiry date and brand) for an earlier card
 * authorisation, given its reference. The constructor requires a non-null reference, and
 * addParameters sends it as the only field. execute calls the inherited executeRequest, reads four
 * strings with JsonTools.getString, and wraps any read failure in a PelroFenException.
 */
using System;
using System.Collections.Generic;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	/// <summary>
	/// The CreditCardSenderInfoRequest class implements the "CreditCardSenderInfo" request.
	/// </summary>
	public class CreditCardSenderInfoRequest : PelroFenRequest
	{
		protected const string REFERENCE_REQ = "reference";

		protected const string ACCOUNT_HOLDER_RES = "accountholder";
		protected const string PAN_RES = "pan";
		protected const string EXP_DATE_RES = "expdate";
		protected const string BRAND_RES = "brand";

		protected string reference;

		/// <summary>
		/// Constructs a new CreditCardSenderInfo request.
		/// </summary>
		/// <param name="project">The Project object</param>
		/// <param name="reference">The PelroFen reference given to the merchant which identifies a previous Credit-Card-Authorisation</param>
		public CreditCardSenderInfoRequest(Project project, string reference)
			: base(project)
		{
			// Only null is rejected, so an empty reference passes. A null throws a plain
			// Exception.
			if (null == reference)
				throw new Exception("'reference' is a mandatory field");

			this.reference = reference;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider()
				.getCreditCardSenderInfoUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry {Key = REFERENCE_REQ, Value = reference});
		}

		/// <summary>
		/// Execution of 'Credit Card Sender Info' Request.
		/// </summary>
		public CreditCardSenderInfoResponse execute()
		{
			var jsonResponse = executeRequest();

			string accountholder;
			string pan;
			string expdate;
			string brand;

			try
			{
				// These reads use getString, not the getMandString used by the PKN lookup. Any
				// exception is rethrown as a PelroFenException with the cause as its inner
				// exception.
				accountholder = JsonTools.getString(jsonResponse, ACCOUNT_HOLDER_RES);
				pan = JsonTools.getString(jsonResponse, PAN_RES);
				expdate = JsonTools.getString(jsonResponse, EXP_DATE_RES);
				brand = JsonTools.getString(jsonResponse, BRAND_RES);
			}
			catch (Exception e)
			{
				throw new PelroFenException("Error parsing HTTP response", e);
			}

			return new CreditCardSenderInfoResponse(accountholder, pan, expdate, brand);
		}

		/// <summary>
		/// Returns only the request name, so the cardholder data never appears in the text.
		/// </summary>
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("CreditCardSenderInfo");

			return sb.ToString();
		}
	}
}
