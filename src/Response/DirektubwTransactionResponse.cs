namespace ObdeRix.PelroFen.Response
{
    /// <summary>
    /// Corresponds to a DIRECTubw Transaction response
    /// </summary>
	public class DirektubwTransactionResponse : PelroFenResponse {
		/// <summary>
		/// Both fields are set only by the constructor and never change afterwards, so an instance
		/// is a fixed snapshot of one reply.
		/// </summary>
		private string reference;
		private string redirect;

		/*
		 * Constructor
		 */
		public DirektubwTransactionResponse(string reference, string redirect) {
			// Values are stored as passed; a null here means the reply lacked that field or the
			// parser returned null for it.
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
