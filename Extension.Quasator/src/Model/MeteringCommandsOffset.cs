/*
 * Per-meter offsets: A, B and C share 18, and Total uses 35.
 */
namespace lanleLor.Quasator.Model
{
    internal enum MeteringCommandsOffset
    {
        // Start/Stop
        MeterA = 18,
        MeterB = 18,
        MeterC = 18,

        // Total Start/Stop
        Total = 35,
    }
}
