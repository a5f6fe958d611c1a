/*
 * Asks for the account details that belong to an earlier payment, identified by its reference.
 * That reference is the single stored value and the single request parameter. execute reads the
 * account holder, IBAN and BIC from the JSON reply into an IdealSenderInfoResponse.
 */
namespace ObdeRix.PelroFen.Request
{
	public class IdealSenderInfoRequest : PelroFenRequest
	{
		protected string reference;

		protected const string REFERENCE_REQ = "reference";

		protected const string ACCOUNT_HOLDER_RES = "accountholder";

		protected const string IBAN_RES = "iban";

		protected const string BIC_RES = "bic";

		/// <summary>
		/// The reference is the only input. A null reference throws before anything is stored.
		/// </summary>
		public IdealSenderInfoRequest(Project project, string reference)
			: base(project)
		{
			if (reference == null)
			{
				throw new System.Exception("'reference' is a mandatory field");
			}
			this.reference = reference;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider().getIdealSenderInfoUrl();
		}

		protected override void addParameters(System.Collections.Generic.List<RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry
			{
				Key = "reference",
				Value = reference
			});
		}

		public Response.IdealSenderInfoResponse execute()
		{
			Newtonsoft.Json.Linq.JObject json = executeRequest();
			string accountHolder = null;
			string iban = null;
			string bic = null;
			// All three fields are read with getString. Any exception raised while reading them is
			// wrapped in PelroFenException with the cause kept as its inner exception.
			try
			{
				accountHolder = JsonTools.getString(json, "accountholder");
				iban = JsonTools.getString(json, "iban");
				bic = JsonTools.getString(json, "bic");
			}
			catch (System.Exception inner)
			{
				throw new PelroFenException("Error parsing HTTP response", inner);
			}
			return new Response.IdealSenderInfoResponse(accountHolder, iban, bic);
		}

		/// <summary>
		/// Returns a fixed label and does not include the reference.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("IdealSenderInfo");
			return stringBuilder.ToString();
		}
	}
}
