/*
 * Wraps the issuer dictionary passed in. The getter returns that same instance, so changes made by
 * any holder are seen by all.
 */
using System.Collections.Generic;

namespace ObdeRix.PelroFen.Response
{
    public class EpsIssuerListResponse : PelroFenResponse
    {
        private Dictionary<string, string> issuer;

        public EpsIssuerListResponse(Dictionary<string, string> issuer)
        {
            this.issuer = issuer;
        }

        public Dictionary<string, string> Issuer
        {
            get { return issuer; }
        }
    }
}
