/*
 * Looks up stored card data (pkn, card number and expiry) for an earlier card authorisation, given
 * its reference. The constructor requires a non-null reference, and addParameters sends it as the
 * only field. execute calls the inherited executeRequest, reads four values with
 * JsonTools.getMandString, and wraps any read failure in a PelroFenException.
 */
using System;
using System.Collections.Generic;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	/// <summary>
	/// The CreditCardGetPKNRequest class implements the "CreditCardGetPKN" request.
	/// </summary>
	public class CreditCardGetPKNRequest : PelroFenRequest
	{
		protected const string REFERENCE_REQ = "reference";
		protected const string PKN_RES = "pkn";
		protected const string CARD_NUMBER_RES = "cardnumber";
		protected const string EXPIRE_MONTH_RES = "expiremonth";
		protected const string EXPIRE_YEAR_RES = "expireyear";

		protected string reference;

		/// <summary>
		/// Constructs a new CreditCardGetPKN request.
		/// </summary>
		/// <param name="project">The Project object</param>
		/// <param name="reference">The PelroFen reference given to the merchant which identifies a previous Credit-Card-Authorisation</param>
		public CreditCardGetPKNRequest(Project project, string reference) : base(project)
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
				.getCreditCardGetPKNUrl();
		}

		protected override void addParameters(List<PelroFenRequest.RequestEntry> parameters)
		{
			// Mandatory
			parameters.Add(new RequestEntry {Key = REFERENCE_REQ, Value = reference});
		}

		/// <summary>
		/// Execution of 'Credit Card Get PKN' Request.
		/// </summary>
		public CreditCardGetPKNResponse execute()
		{
			var jsonResponse = executeRequest();

			string pkn = null;
			string cardNumber = null;
			string expireMonth = null;
			string expireYear = null;

			try
			{
				// The four reads use getMandString rather than getString, which the other requests
				// use. The first read that throws skips the rest, and its exception is rethrown as
				// a PelroFenException with the cause kept.
				pkn = JsonTools.getMandString(jsonResponse, PKN_RES);
				cardNumber = JsonTools.getMandString(jsonResponse, CARD_NUMBER_RES);
				expireMonth = JsonTools.getMandString(jsonResponse, EXPIRE_MONTH_RES);
				expireYear = JsonTools.getMandString(jsonResponse, EXPIRE_YEAR_RES);
			}
			catch (Exception e)
			{
				throw new PelroFenException("Error parsing HTTP response", e);
			}

			// Month and year stay strings and are passed on exactly as read.
			return new CreditCardGetPKNResponse(pkn, cardNumber, expireMonth, expireYear);
		}

		/// <summary>
		/// Returns only the request name, so none of the card data appears in the text.
		/// </summary>
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("CreditCardGetPKN");

			return sb.ToString();
		}
	}
}
