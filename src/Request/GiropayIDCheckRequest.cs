/*
 * Starts an identity check at a bank and returns where to send the customer. The constructor
 * requires merchantTxId, bic, urlRedirect and urlNotify, and accepts null for the IBAN and for the
 * five label and text pairs. addParameters sends only the optional fields that are non-null, so
 * the signed value string depends on which of them are supplied. execute returns the reply's
 * reference and redirect in a GiropayIDCheckResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeRix.PelroFen.Response;
using Newtonsoft.Json.Linq;

namespace ObdeRix.PelroFen.Request
{
	public class GiropayIDCheckRequest : PelroFenRequest
	{
		#region constants

		protected const string MERCHANT_TX_ID_REQ = "merchantTxId"; // giropay
		protected const string BIC_REQ = "bic"; // giropay
		protected const string IBAN_REQ = "iban"; // giropay
		protected const string INFO_1_LABEL_REQ = "info1Label"; // giropay
		protected const string INFO_2_LABEL_REQ = "info2Label"; // giropay
		protected const string INFO_3_LABEL_REQ = "info3Label"; // giropay
		protected const string INFO_4_LABEL_REQ = "info4Label"; // giropay
		protected const string INFO_5_LABEL_REQ = "info5Label"; // giropay
		protected const string INFO_1_TEXT_REQ = "info1Text"; // giropay
		protected const string INFO_2_TEXT_REQ = "info2Text"; // giropay
		protected const string INFO_3_TEXT_REQ = "info3Text"; // giropay
		protected const string INFO_4_TEXT_REQ = "info4Text"; // giropay
		protected const string INFO_5_TEXT_REQ = "info5Text"; // giropay
		protected const string URL_REDIRECT_REQ = "urlRedirect"; // giropay
		protected const string URL_NOTIFY_REQ = "urlNotify"; // giropay
		protected const string REFERENCE_RES = "reference"; // giropay
		protected const string REDIRECT_RES = "redirect"; // giropay

		#endregion

		protected String merchantTxId;
		protected String bic;
		protected String iban;
		protected String info1Label;
		protected String info2Label;
		protected String info3Label;
		protected String info4Label;
		protected String info5Label;
		protected String info1Text;
		protected String info2Text;
		protected String info3Text;
		protected String info4Text;
		protected String info5Text;
		protected String urlRedirect;
		protected String urlNotify;

		public GiropayIDCheckRequest(Project project, String merchantTxId, String bic, String iban, 
			String info1Label, String info2Label, String info3Label, String info4Label, String info5Label, 
			String info1Text, String info2Text, String info3Text, String info4Text, String info5Text, 
			String urlRedirect, String urlNotify)
			: base(project)
		{
			// The checks run in parameter order, so when several fields are null, the first
			// missing one among merchantTxId, bic, urlRedirect and urlNotify is reported.
			if (merchantTxId == null)
			{
				throw new Exception("'merchantTxId' is a mandatory field");
			}
			this.merchantTxId = merchantTxId;
			if (bic == null)
			{
				throw new Exception("'bic' is a mandatory field");
			}
			this.bic = bic;
			this.iban = iban;
			this.info1Label = info1Label;
			this.info2Label = info2Label;
			this.info3Label = info3Label;
			this.info4Label = info4Label;
			this.info5Label = info5Label;
			this.info1Text = info1Text;
			this.info2Text = info2Text;
			this.info3Text = info3Text;
			this.info4Text = info4Text;
			this.info5Text = info5Text;
			if (urlRedirect == null)
			{
				throw new Exception("'urlRedirect' is a mandatory field");
			}
			this.urlRedirect = urlRedirect;
			if (urlNotify == null)
			{
				throw new Exception("'urlNotify' is a mandatory field");
			}
			this.urlNotify = urlNotify;
		}

		protected override string getRequestUrl()
		{
			return getProject().getMerchant().getPelroFenUrlProvider().getGiropayIDCheckUrl();
		}

		/// <summary>
		/// The order differs from the field order: each label is followed by its own text
		/// (info1Label, info1Text, info2Label, ...), and urlRedirect and urlNotify always come
		/// last. Because the hash covers the values in this order, changing it changes the
		/// signature. With only info2Text set, for example, the values after bic are info2Text,
		/// urlRedirect, urlNotify.
		/// </summary>
		protected override void addParameters(List<RequestEntry> parameters)
		{
			parameters.Add(new RequestEntry { Key = MERCHANT_TX_ID_REQ, Value = this.merchantTxId });
			parameters.Add(new RequestEntry { Key = BIC_REQ, Value = this.bic });
			// An empty string is still sent; only null leaves a field out.
			if (iban != null)
			{
				parameters.Add(new RequestEntry { Key = IBAN_REQ, Value = this.iban });
			}
			if (info1Label != null)
			{
				parameters.Add(new RequestEntry { Key = INFO_1_LABEL_REQ, Value = this.info1Label });
			}
			if (info1Text != null)
			{
				parameters.Add(new RequestEntry { Key = INFO_1_TEXT_REQ, Value = this.info1Text });
			}
			if (info2Label != null)
			{
				parameters.Add(new RequestEntry { Key = INFO_2_LABEL_REQ, Value = this.info2Label });
			}
			if (info2Text != null)
			{
				parameters.Add(new RequestEntry { Key = INFO_2_TEXT_REQ, Value = this.info2Text });
			}
			if (info3Label != null)
			{
				parameters.Add(new RequestEntry { Key = INFO_3_LABEL_REQ, Value = this.info3Label });
			}
			if (info3Text != null)
			{
				parameters.Add(new RequestEntry { Key = INFO_3_TEXT_REQ, Value = this.info3Text });
			}
			if (info4Label != null)
			{
				parameters.Add(new RequestEntry { Key = INFO_4_LABEL_REQ, Value = this.info4Label });
			}
			if (info4Text != null)
			{
				parameters.Add(new RequestEntry { Key = INFO_4_TEXT_REQ, Value = this.info4Text });
			}
			if (info5Label != null)
			{
				parameters.Add(new RequestEntry { Key = INFO_5_LABEL_REQ, Value = this.info5Label });
			}
			if (info5Text != null)
			{
				parameters.Add(new RequestEntry { Key = INFO_5_TEXT_REQ, Value = this.info5Text });
			}
			parameters.Add(new RequestEntry { Key = URL_REDIRECT_REQ, Value = this.urlRedirect });
			parameters.Add(new RequestEntry { Key = URL_NOTIFY_REQ, Value = this.urlNotify });
		}

		/// <summary>
		/// reference and redirect are both optional in the reply: a missing one yields null, while
		/// a value of another type, such as an object, is wrapped as PelroFenException.
		/// </summary>
		public GiropayIDCheckResponse execute()
		{
			JObject jsonObject = executeRequest();
			string reference = null;
			String redirect = null;
			try
			{
				reference = JsonTools.getString(jsonObject, REFERENCE_RES);
				redirect = JsonTools.getString(jsonObject, REDIRECT_RES);
			}
			catch (Exception e)
			{
				throw new PelroFenException("Error parsing HTTP response", e);
			}
			return new GiropayIDCheckResponse(reference, redirect);
		}

		/// <summary>
		/// Serves as the log prefix, e.g. [GiropayIDCheck-Request].
		/// </summary>
		public override string ToString()
		{
			StringBuilder logMessage = new StringBuilder();
			logMessage.Append("GiropayIDCheck");
			return logMessage.ToString();
		}
	}
}
