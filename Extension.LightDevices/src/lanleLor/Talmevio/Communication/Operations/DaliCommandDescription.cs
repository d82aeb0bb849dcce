/*
 * Holds a built command together with the channel and device that ch and dev tokens are compared
 * with.
 */
namespace lanleLor.Talmevio.Communication.Operations
{
    internal class DaliCommandDescription
    {
        public byte[] Command { get; set; }
        public byte Channel { get; set; }
        public byte Device { get; set; }
    }
}
