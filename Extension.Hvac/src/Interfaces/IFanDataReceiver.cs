/*
 * Callbacks for fan data: speed and stage as single bytes, limits as a byte array and status as
 * FanStatus.
 */
using Extension.Hvac.Model;

namespace Extension.Hvac.Interfaces
{
    public interface IFanDataReceiver
    {
        void OnFanSpeed(byte speed);
        void OnFanStage(byte stage);
        void OnFanLimit(byte[] limits);
        void OnFanStatus(FanStatus status);
    }
}
