using System.Collections.Generic;
using ObdeRix.PelroFen.Request;
using Xunit;

namespace ObdeRix.PelroFen.Tests
{
    /// <summary>
    /// Base of the request tests: a Project of the stand-in's project, the gateway URLs of its
    /// Merchant, and what the stand-in received last.
    /// </summary>
    [Collection("gateway")]
    public abstract class GatewayTest
    {
        protected GatewayFixture gateway;
        protected Project project;
        protected PelroFenUrlProvider urls;

        protected GatewayTest(GatewayFixture gateway)
        {
            this.gateway = gateway;
            project = gateway.project();
            urls = project.getMerchant().getPelroFenUrlProvider();
        }

        /// <summary>Points the request at the stand-in's path of the given gateway URL.</summary>
        protected R at<R>(R request, string url) where R : PelroFenRequest
        {
            request.setOtherUrl(gateway.at(url));
            return request;
        }

        protected string received(string key)
        {
            foreach (KeyValuePair<string, string> field in gateway.Server.getLastRequest())
            {
                if (field.Key == key)
                {
                    return field.Value;
                }
            }
            return null;
        }

        /// <summary>A started transaction: a new reference, and the redirect the stand-in made for it.</summary>
        protected void assertStarted(string reference, string redirect, string merchantTxId)
        {
            Assert.StartsWith("ref-", reference);
            Assert.EndsWith("/redirect/" + reference, redirect);
            Assert.Equal(merchantTxId, received("merchantTxId"));
        }

        /// <summary>A capture, refund or cancel of the transaction parent.</summary>
        protected void assertFollowUp(dynamic response, string parent, int amount)
        {
            Assert.StartsWith("ref-", (string)response.Reference);
            Assert.NotEqual(parent, (string)response.Reference);
            Assert.Equal(parent, received("reference"));
            Assert.StartsWith("backend-", (string)response.BackendTxId);
            Assert.Equal(amount, (int?)response.Amount);
            Assert.Equal("EUR", (string)response.Currency);
            Assert.Equal(4000, (int?)response.ResultPayment);
        }
    }
}
