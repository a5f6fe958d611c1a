/*
 * Carries the girocodeReference and image strings passed to its constructor. Both are fixed after
 * construction and can only be read through getters.
 */
namespace ObdeRix.PelroFen.Response
{
    public class EpcCreateResponse: PelroFenResponse
    {
        private string girocodeReference;
        private string image;

        public EpcCreateResponse(string girocodeReference, string image)
        {
            this.girocodeReference = girocodeReference;
            this.image = image;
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
