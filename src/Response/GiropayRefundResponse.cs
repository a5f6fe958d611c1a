namespace ObdeRix.PelroFen.Response
{
    /// <summary>
    /// Corresponds to a Refund response
    /// </summary>
	public class GiropayRefundResponse : PelroFenResponse {
		private string reference;
		private string merchantTxId;
		private string backendTxId;
		/// <summary>
		/// Nullable so a missing amount is not mistaken for zero.
		/// </summary>
		private int? amount;
		private string currency;
		/// <summary>
		/// Null when the reply has no result code; check HasValue before use.
		/// </summary>
		private int? resultPayment; //DetailedResultPaymentCode

		/*
		 * Constructor
		 */
		public GiropayRefundResponse(string reference, string merchantTxId, string backendTxId, int? amount, string currency, int? resultPayment) {
			// Unlike the other refund responses, this one has no parent reference; all fields are
			// copied unchecked and may be null.
			this.reference = reference;
			this.merchantTxId = merchantTxId;
			this.backendTxId = backendTxId;
			this.amount = amount;
			this.currency = currency;
			this.resultPayment = resultPayment;
		}

		/*
		 * PelroFen reference
		 */
		public string Reference {
			get
			{
				return reference;
			}
		}

		/*
		 * The transaction identifier (or merchant reference) of the merchant
		 */
		public string MerchantTxId {
			get
			{
				return merchantTxId;
			}
		}

		/*
		 * The transaction identifier of the payment service provider
		 */
		public string BackendTxId {
			get
			{
				return backendTxId;
			}
		}

		/*
		 * The amount of the refund
		 */
		public int? Amount {
			get
			{
				return amount;
			}
		}

		/*
		 * The currency of the amount of the refund
		 */
		public string Currency {
			get
			{
				return currency;
			}
		}

		/*
		 * Detailed payment result of the transaction
		 */
		public int? ResultPayment {
			get
			{
				return resultPayment;
			}
		}
	}
}
