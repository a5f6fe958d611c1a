/*
 * Parameterless constructor that fills the instance by loading the URL table first, then the SDK
 * properties.
 */
namespace ObdeRix.PelroFen
{
    public partial class PelroFenUrlProvider
    {
        public PelroFenUrlProvider() 
        {
            loadPelroFenUrls();
            loadSdkProperties();
        }
    }
}
