/*
 * Declares logging levels; NONE is the only level defined.
 */
namespace DORLABEX.Logging
{
    public enum LogLevel
    {
        NONE,
    }
}
