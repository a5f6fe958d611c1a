namespace ObdeRix.PelroFen.Response
{
    /// <summary>
    /// Corresponds to a Klarna Transaction response
    /// </summary>
	public class KlarnaTransactionResponse : PelroFenResponse {
		/// <summary>
		/// Both fields are set only by the constructor and never change, so an instance is a fixed
		/// snapshot of one reply.
		/// </summary>
		private string reference;
		private string redirect;

		/*
		 * Constructor
		 */
		public KlarnaTransactionResponse(string reference, string redirect) {
			// Values are stored as passed; a null means the reply lacked the field or the parser
			// returned null.
			this.reference = reference;
			this.redirect = redirect;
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
		 * Customer redirect URL
		 */
		public string Redirect {
			get
			{
				return redirect;
			}
		}
	}
}
