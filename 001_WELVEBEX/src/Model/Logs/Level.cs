/*
 * Log levels ordered from most severe, FATAL at 0, to least, TRACE at 5.
 */
namespace WELVEBEX.Model.Logs
{
    public enum Level
    {
        FATAL,

        ERROR,

        WARN,

        INFO,

        DEBUG,

        TRACE,
    }
}
