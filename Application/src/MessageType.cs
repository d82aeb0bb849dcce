/*
 * The kind of message a message panel shows.
 */
namespace lanleLor.Application
{
    public enum MessageType
    {
        Information,
        Warning,
        Error
    }
}
