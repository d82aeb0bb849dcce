/*
 * Internal wiring targets are channels E–H (0–3); 0xFF means no internal wiring.
 */
namespace lanleLor.Fca.Model
{
    public enum InternalWiring
    {
        ChannelE = 0,
        ChannelF = 1,
        ChannelG = 2,
        ChannelH = 3,
        NoInternalWiring = 0xFF
    }
}
