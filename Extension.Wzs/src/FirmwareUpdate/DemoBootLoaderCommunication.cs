/*
 * Every send sets the stored state to WaitingForNextTelegram, so a caller polling GetBootState
 * always moves on. Before any send, GetBootState returns the enum's default value.
 */
using lanleLor.Wzs.FirmwareUpdate.States;
using lanleLor.Wzs.Model;

using Autofac;

using lanleLor.Wzs.Firmware;

using System.Threading;

namespace lanleLor.Wzs.FirmwareUpdate
{
    /// <summary>
    /// Class implementing <see cref="IBootLoaderCommunication"/> just for demo purposes. On the higher level everything behaves
    /// like an updater talking to real sensor. 
    /// </summary>
    public class DemoBootLoaderCommunication : IBootLoaderCommunication
    {
        private BootState _bootState;
        public BootState GetBootState()
        {
            return _bootState;
        }

        public BootloaderInformation ReadVersionInformation()
        {
            // Fixed bytes, so version checks always see the same answer.
            return new BootloaderInformation(new byte[] {1, 0, 0, 0, 0, 0, 1});
        }

        public void SendBootStart()
        {
            _bootState = BootState.WaitingForNextTelegram;
        }

        public void SendBootBase(Telegram baseAddressAndData)
        {
            _bootState = BootState.WaitingForNextTelegram;
        }

        public void SendTelegram(Telegram telegram)
        {
            // One millisecond per telegram keeps the demo near instant while still giving up the
            // thread briefly.
            Thread.Sleep(1);//in case of demo quicker
            _bootState = BootState.WaitingForNextTelegram;
        }
    }
}
