/*
 * Holds the one property id that every read and write in Device targets.
 */
namespace lanleLor.Quasator.Model
{
    internal static class CommunicationConsts
    {
        internal const byte PropertyId = 206;
    }
}
