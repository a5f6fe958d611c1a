/*
 * Declares a single-method contract for writing text log messages.
 */
namespace ObdeRix.PelroFen
{
    public interface Logger
    {
        void log(string msg);
    }
}
