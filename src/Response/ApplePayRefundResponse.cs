namespace ObdeRix.PelroFen.Response
{
    /// <summary>
    /// Corresponds to a Refund response
    /// </summary>
	public class ApplePayRefundResponse : PelroFenResponse {
		private string reference;
		private string referenceParent;
		private string merchantTxId;
		private string backendTxId;
		/// <summary>
		/// Nullable so a missing amount is not mistaken for an amount of zero.
		/// </summary>
		private int? amount;
		private string currency;
		/// <summary>
		/// Null when the reply has no result code; check HasValue before comparing codes.
		/// </summary>
		private int? resultPayment; //DetailedResultPaymentCode

		/*
		 * Constructor
		 */
		public ApplePayRefundResponse(string reference, string referenceParent, string merchantTxId, string backendTxId, int? amount, string currency, int? resultPayment) {
			// Every field is copied unchecked, so any of them may be null depending on the gateway
			// reply.
			this.reference = reference;
			this.referenceParent = referenceParent;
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
		 * PelroFen reference of the parent transaction
		 */
		public string ReferenceParent {
			get
			{
				return referenceParent;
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
