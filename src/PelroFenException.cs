using System;

namespace ObdeRix.PelroFen
{
    /// <summary>
    /// PelroFenException is thrown by the PelroFen control,
    /// if an exception occurs in PelroFen SDK itself. Please
    /// distinct between execeptions occured within the PelroFen
    /// platform!
    /// </summary>
    [Serializable]
    public class PelroFenException : Exception
    {
        /// <summary>
        /// Used for faults inside this library, as opposed to errors the payment service returns.
        /// </summary>
        public PelroFenException(string message) : base(message) { }
        public PelroFenException(string message, Exception inner) : base(message, inner) { }
    }
}
