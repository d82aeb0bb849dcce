/*
 * Bit masks and field values for the coupler's configuration bytes.
 */
namespace lanleLor.Calrono.Models
{
    public class Consts
    {
    internal const int Groups0_13Mask = 0b0000_0011;
    internal const int Groups14_31Mask = 0b0000_1100;
    internal const int   PaMask =        0b0000_0011;
    internal const int BroadcastMask =   0b0000_1000;
    internal const int RepeatGroupTransmissionErrorsMask = 0b00010000;
    internal const int RepeatPaTransmissionErrorsMask =    0b00000100;   
    /// <summary>
    /// This mask equals RepeatGroupTransmissionErrorsMask, so the two differ only by which byte
    /// they are applied to.
    /// </summary>
    internal const int RepeatBroadcastTransmissionErrorsMask = 0b00010000;    
    internal const int TelegramConfirmationMask =  0b1110_0000;

    /// <summary>
    /// FilterEnabled is ForwardEnabled and BlockEnabled combined.
    /// </summary>
    internal const int FilterEnabled =         0b11;
    internal const int ForwardEnabled =        0b01;
    internal const int BlockEnabled =          0b10;   
    internal const int BroadcastForwardEnabled = 0b0;  
    }
}
