/*
 * Read-only record of eleven values: amount, currency, purposetext, purposecode, paymentreference,
 * infotext, the receiver's name, receiverIban and receiverBic, girocodeReference and image. Every
 * value comes in through one positional constructor call and is exposed by a matching getter with
 * no setter.
 */
namespace ObdeRix.PelroFen.Response
{
    public class EpcGetResponse : PelroFenResponse
    {
        /// <summary>
        /// amount is the only nullable number here; test HasValue before any arithmetic.
        /// </summary>
        private int? amount;
        private string currency;
        private string purposetext;
        private string purposecode;
        private string paymentreference;
        private string infotext;
        private string receiverName;
        private string receiverIban;
        private string receiverBic;
        private string girocodeReference;
        private string image;

        /// <summary>
        /// Ten of the eleven parameters are strings in one long positional list. Swapping two of
        /// them, say receiverIban and receiverBic, compiles without error, so callers must keep
        /// this exact order. No argument is checked, so any may be null.
        /// </summary>
        public EpcGetResponse(int? amount, string currency, string purposetext, string purposecode, string paymentreference, string infotext, string receiverName, string receiverIban, string receiverBic, string girocodeReference, string image)
        {
            this.amount = amount;
            this.currency = currency;
            this.purposetext = purposetext;
            this.purposecode = purposecode;
            this.paymentreference = paymentreference;
            this.infotext = infotext;
            this.receiverName = receiverName;
            this.receiverIban = receiverIban;
            this.receiverBic = receiverBic;
            this.girocodeReference = girocodeReference;
            this.image = image;
        }

        public int? Amount
        {
            get { return amount; }
        }

        public string Currency
        {
            get { return currency; }
        }

        public string Purposetext
        {
            get { return purposetext; }
        }

        public string Purposecode
        {
            get { return purposecode; }
        }

        public string Paymentreference
        {
            get { return paymentreference; }
        }

        public string Infotext
        {
            get { return infotext; }
        }

        public string ReceiverName
        {
            get { return receiverName; }
        }

        public string ReceiverIban
        {
            get { return receiverIban; }
        }

        public string ReceiverBic
        {
            get { return receiverBic; }
        }

        public string GirocodeReference
        {
            get { return girocodeReference; }
        }

        public string Image
        {
            get { return image; }
        }
    }
}
