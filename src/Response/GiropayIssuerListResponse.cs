/*
 * Holds the issuer dictionary by reference, not as a copy. Entries added or removed through Issuer
 * change this response too.
 */
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Response
{
    public class GiropayIssuerListResponse : PelroFenResponse
    {
        private Dictionary<string, string> issuer;

        public GiropayIssuerListResponse(Dictionary<string, string> issuer)
        {
            this.issuer = issuer;
        }

        public Dictionary<string, string> Issuer
        {
            get { return issuer; }
        }
    }
}
