/*
 * Wraps the PaymentPageProject array passed in. The same array is returned, so element changes by
 * any holder are shared.
 */
using ObdeRix.PelroFen.Request;
namespace ObdeRix.PelroFen.Response
{
    public class PaymentPageProjectsResponse : PelroFenResponse
    {
        private PaymentPageProject[] projects;

        public PaymentPageProjectsResponse(PaymentPageProject[] projects)
        {
            this.projects = projects;
        }

        public PaymentPageProject[] Projects
        {
            get { return projects; }
        }
    }
}
