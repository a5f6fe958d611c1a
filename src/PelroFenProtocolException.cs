using System;

namespace ObdeRix.PelroFen
{
    /// <summary>
    /// PelroFenProtocolException is thrown by the PelroFen control in case
    /// an error occurs within the PelroFen platform. In this case the
    /// transaction was successfully transmitted to PelroFen platform, but
    /// the platform returned an error.
    /// </summary>
    [Serializable]
    public class PelroFenProtocolException : Exception
    {
        protected int rc;
        /// <summary>
        /// Used when the service received the request but answered with an error; rc holds the code
        /// the service returned.
        /// </summary>
        public PelroFenProtocolException(int rc, string message) : base(message) 
        {
            this.rc = rc;
        }
        /// <summary>
        /// Read-only access to the service's result code given at construction.
        /// </summary>
        public int Rc
        {
            get
            {
                return this.rc;
            }
        }
    }
}
