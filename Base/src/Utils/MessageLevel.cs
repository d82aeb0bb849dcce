/*
 * The weight of a message shown to the user: information, warning or error.
 */
namespace lanleLor.Utils
{
    public enum MessageLevel
    {
        Info,
        Warning,
        Error
    }
}
