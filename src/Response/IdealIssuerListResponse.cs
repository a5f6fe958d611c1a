/*
 * Exposes the issuer dictionary it was built with. No copy is made, so later edits through Issuer
 * are visible to every reader.
 */
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Response
{
    public class IdealIssuerListResponse : PelroFenResponse
    {
        private Dictionary<string, string> issuer;

        public IdealIssuerListResponse(Dictionary<string, string> issuer)
        {
            this.issuer = issuer;
        }

        public Dictionary<string, string> Issuer
        {
            get { return issuer; }
        }
    }
}
