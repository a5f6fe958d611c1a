
/*
 * Empty common base class from which each response type here derives.
 */
namespace ObdeRix.PelroFen.Response
{
    public class PelroFenResponse
    {
    }
}
