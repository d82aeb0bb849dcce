/*
 * Switches, locks and releases fans by writing three-byte commands (fan number, command ID, data)
 * to the ControlCommand property of object 7 through ControllerBase.Execute.
 */
namespace lanleLor.Fca.Communication
{
    using lanleLor.Communication.Interfaces;
    using lanleLor.Fca.Model;

    internal class FanController : ControllerBase, IFanController
    {
        /// <summary>
        /// Fan object; SetChannelAndReadFanParameter addresses the same object 7.
        /// </summary>
        private const byte ObjectIdx = 7;
        private const byte FanSwitchCommandId = 1; /* Command ID to switch ON a ventilator (speed as single byte parameter) */
        private const byte FanLockCommandId = 2;   /* Command ID to lock or release a ventilator */

        private const byte ReleaseFanCmd = 0;
        private const byte LockFanCmd = 1;

        public FanController(ICommunicationService communicationService)
            : base(communicationService)
        {
        }
      

        public void SwitchOnSpeed(byte fanNumber, byte speed)
        {
            // Locks first, so switching a speed sends two separate writes: SwitchOnSpeed(1, 3)
            // sends {1, 2, 1} and then {1, 1, 3}.
            this.LockFan(fanNumber);
            var data = new byte[] {fanNumber, FanSwitchCommandId, speed};
            this.Execute(data, ObjectIdx);
        }

        public void Reset(byte fanNumber)
        {
        }

        public void LockFan(byte fanNumber)
        {
            var data = new byte[] { fanNumber, FanLockCommandId, LockFanCmd  };
            this.Execute(data, ObjectIdx);
        }

        public void ReleaseFan(byte fanNumber)
        {            
            var data = new byte[] { fanNumber, FanLockCommandId, ReleaseFanCmd  };
            this.Execute(data, ObjectIdx);
        }
    }
}
