/*
 * Command bytes, plus the channel and device that ch and dev tokens match.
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
