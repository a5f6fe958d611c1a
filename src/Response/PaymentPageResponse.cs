
/*
 * Holds the reference, url and qrcode strings of a payment page reply. The constructor stores them
 * unchecked in that order, and they can only be read through getters.
 */
namespace ObdeRix.PelroFen.Response
{
    public class PaymentPageResponse : PelroFenResponse
    {
        private string reference;
        private string url;
        private string qrcode;

        public PaymentPageResponse(string reference, string url, string qrcode)
        {
            this.reference = reference;
            this.url = url;
            this.qrcode = qrcode;
        }

        public string Reference
        {
            get { return reference; }
        }

        public string Url
        {
            get { return url; }
        }

        public string Qrcode
        {
            get { return qrcode; }
        }

    }
}
