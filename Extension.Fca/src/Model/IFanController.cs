/*
 * Fan commands addressed by fan number: set a speed, reset, lock, release.
 */
namespace lanleLor.Fca.Model
{
    public interface IFanController
    {
        void SwitchOnSpeed(byte fanNumber, byte speed);
        void Reset(byte fanNumber);
        void LockFan(byte fanNumber);
        void ReleaseFan(byte fanNumber);
    }
}
