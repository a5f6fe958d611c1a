/*
 * Holds one item of a transaction request: the constructor refuses a null name with a plain
 * Exception, stores every other value as given, and get-only properties return the stored fields.
 */
using System;

namespace ObdeRix.PelroFen.Request
{
    public class PaydirektTransactionRequestItem
    {
        private string name;
        private string ean;
        private decimal quantity;
        private int? grossAmount;

        /// <summary>
        /// Only name is checked, so ean may be null, quantity may be zero or negative, and
        /// grossAmount may be null.
        /// </summary>
        public PaydirektTransactionRequestItem(string name, string ean, decimal quantity, int? grossAmount)
        {
            if (name == null)
            {
                throw new Exception("\'name\' is a mandatory field");
            }
            this.name = name;
            this.ean = ean;
            this.quantity = quantity;
            this.grossAmount = grossAmount;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string Ean
        {
            get
            {
                return this.ean;
            }
        }

        public decimal Quantity
        {
            get
            {
                return this.quantity;
            }
        }

        /// <summary>
        /// Null when the caller supplied no amount.
        /// </summary>
        public int? GrossAmount
        {
            get
            {
                return this.grossAmount;
            }
        }
    }
}
