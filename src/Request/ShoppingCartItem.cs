using System;

namespace ObdeRix.PelroFen.Request
{
    /// <summary>
    /// A ShoppingCartItem represents an ItemCart
    /// </summary>
    public class ShoppingCartItem
    {
        /// <summary>
        /// Plain value holder; only name is required, every other field may be null or zero.
        /// </summary>
        private string name;
        private string ean;
        /// <summary>
        /// Quantity is a decimal, so fractional quantities such as 1.5 are kept exactly.
        /// </summary>
        private decimal quantity;
        /// <summary>
        /// Nullable, so an item can carry no gross amount at all, which differs from an amount of
        /// 0.
        /// </summary>
        private int? grossAmount;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShoppingCartItem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="ean">The ean.</param>
        /// <param name="quantity">The quantity.</param>
        /// <param name="grossAmount">The gross amount.</param>
        /// <exception cref="Exception">'name' is a mandatory field</exception>
        public ShoppingCartItem(string name, string ean, decimal quantity, int? grossAmount)
        {
            // Only null is refused; an empty name is accepted.
            if (name == null)
            {
                throw new Exception("'name' is a mandatory field");
            }
            this.name = name;
            this.ean = ean;
            this.quantity = quantity;
            this.grossAmount = grossAmount;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get { return this.name; } }

        /// <summary>
        /// Gets the ean.
        /// </summary>
        /// <value>
        /// The ean.
        /// </value>
        public string Ean { get { return this.ean; } }

        /// <summary>
        /// Gets the quantity.
        /// </summary>
        /// <value>
        /// The quantity.
        /// </value>
        public decimal Quantity { get { return this.quantity; } }

        /// <summary>
        /// Gets the gross amount.
        /// </summary>
        /// <value>
        /// The gross amount.
        /// </value>
        public int? GrossAmount { get { return this.grossAmount; } }
    }
}
