/*
 * A message for the user together with its level (e.g. a check result listed in a log view).
 */
namespace lanleLor.Utils
{
    public class MessageWithLevel
    {
        public string Message { get; set; }

        public MessageLevel MessageLevel { get; set; }

        public override string ToString()
        {
            return $"{MessageLevel}: {Message}";
        }
    }
}
