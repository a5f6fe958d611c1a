namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// This container provides a project entry.
    /// </summary>
    public class PaymentPageProject
    {

        /// <summary>
        /// Every field may be null: the parser passes null for any entry missing from the response
        /// or not a JSON string.
        /// </summary>
        private string id;
        private string name;
        private string payMethod;
        private string mode;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentPageProject"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="payMethod">The pay method.</param>
        /// <param name="mode">The mode.</param>
        public PaymentPageProject(string id, string name, string payMethod, string mode)
        {
            // No validation here; the values are stored as given.
            this.id = id;
            this.name = name;
            this.payMethod = payMethod;
            this.mode = mode;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get { return this.id; } }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get { return this.name; } }

        /// <summary>
        /// Gets the pay method.
        /// </summary>
        /// <value>
        /// The pay method.
        /// </value>
        public string PayMethod { get { return this.payMethod; } }

        /// <summary>
        /// Gets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public string Mode { get { return this.mode; } }

    }
}
