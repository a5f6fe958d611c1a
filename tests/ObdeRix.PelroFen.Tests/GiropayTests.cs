using ObdeRix.PelroFen.Request;
using ObdeRix.PelroFen.Response;
using Xunit;

namespace ObdeRix.PelroFen.Tests
{
    [Collection("gateway")]
    public class GiropayTests
    {
        private GatewayFixture gateway;

        public GiropayTests(GatewayFixture gateway)
        {
            this.gateway = gateway;
        }

        [Fact]
        public void bankstatusReturnsTheBankOfTheBic()
        {
            Project project = gateway.project();
            GiropayBankstatusRequest request = project.createGiropayBankstatusRequest("TESTDETT421");
            request.setOtherUrl(gateway.at(project.getMerchant().getPelroFenUrlProvider().getGiropayBankstatusUrl()));
            GiropayBankstatusResponse response = (GiropayBankstatusResponse)request.execute();
            Assert.Equal("TESTDETT421", response.Bic);
            Assert.Equal("Bank TESTDETT421", response.Bankname);
            Assert.Equal(1, response.Giropay);
            Assert.NotNull(response.Bankcode);
        }
    }
}
