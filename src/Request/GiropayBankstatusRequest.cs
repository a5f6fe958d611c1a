/*
 * Asks the service about one bank, identified by its BIC. The constructor requires the BIC,
 * addParameters sends it after merchantId and projectId, and execute runs the shared request and
 * copies the optional reply members into a GiropayBankstatusResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	public class GiropayBankstatusRequest : PelroFenRequest
	{
		#region constants

		protected const string BIC_REQ = "bic"; // giropay
		protected const string BANKCODE_RES = "bankcode"; // giropay
		protected const string BIC_RES = "bic"; // giropay
		protected const string BANKNAME_RES = "bankname"; // giropay
		protected const string GIROPAY_RES = "giropay"; // giropay
		protected const string GIROPAYID_RES = "giropayid"; // giropay

		#endregion

		protected String bic;

		public GiropayBankstatusRequest(Project project, String bic)
			: base(project)
		{
			// A null BIC is rejected here, before any network call; an empty string is accepted.
			if (bic == null)
			{
				throw new Exception("'bic' is a mandatory field");
            }
            this.bic = bic;
        }

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider().getGiropayBankstatusUrl();
		}

		protected override void addParameters(List<RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry { Key = BIC_REQ, Value = this.bic });
		}

		/// <summary>
		/// Each reply member is read with the lenient getters, so a missing one becomes null. A
		/// member of the wrong type, or a non-numeric string in an integer member, is wrapped as
		/// PelroFenException. Transport, rc and hash errors come from executeRequest without
		/// this wrapping.
		/// </summary>
		public GiropayBankstatusResponse execute()
		{
			JObject jsonObject = executeRequest();
			int? bankcode = null;
			string bic = null;
			string bankname = null;
			int? giropay = null;
			int? giropayid = null;
			try
			{
				bankcode = JsonTools.getInt(jsonObject, BANKCODE_RES);
				bic = JsonTools.getString(jsonObject, BIC_RES);
				bankname = JsonTools.getString(jsonObject, BANKNAME_RES);
				giropay = JsonTools.getInt(jsonObject, GIROPAY_RES);
				giropayid = JsonTools.getInt(jsonObject, GIROPAYID_RES);
			}
			catch (Exception e)
			{
				throw new PelroFenException("Error parsing HTTP response", e);
			}
			return new GiropayBankstatusResponse(bankcode, bic, bankname, giropay, giropayid);
		}

		/// <summary>
		/// Serves as the log prefix, e.g. [GiropayBankstatus-Request].
		/// </summary>
		public override string ToString()
		{
			StringBuilder logMessage = new StringBuilder();
			logMessage.Append("GiropayBankstatus");
			return logMessage.ToString();
		}
	}
}
