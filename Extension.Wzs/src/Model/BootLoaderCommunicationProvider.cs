/*
 * Hands out the link to the sensor's bootloader: over the bus through the communication service,
 * or, in the program's simulation mode, the demo link that answers every telegram at once. The
 * link is made once per lifetime scope, so the updater and the model talk to the same one.
 */
using System;
using lanleLor.Base.Interfaces;
using lanleLor.Wzs.FirmwareUpdate;

namespace lanleLor.Wzs.Model
{
    public class BootLoaderCommunicationProvider : IBootLoaderCommunicationProvider
    {
        private readonly ICommunicationController _communicationController;
        private readonly Func<DemoBootLoaderCommunication> _createDemoCommunication;
        private readonly Func<FalconBootLoaderCommunication> _createBusCommunication;
        private IBootLoaderCommunication _bootLoaderCommunication;

        public BootLoaderCommunicationProvider(ICommunicationController communicationController,
            Func<DemoBootLoaderCommunication> createDemoCommunication, Func<FalconBootLoaderCommunication> createBusCommunication)
        {
            _communicationController = communicationController;
            _createDemoCommunication = createDemoCommunication;
            _createBusCommunication = createBusCommunication;
        }

        public IBootLoaderCommunication GetBootLoaderCommunication()
        {
            if (_bootLoaderCommunication == null)
            {
                _bootLoaderCommunication = _communicationController.Communication.SimulationEnabled
                    ? (IBootLoaderCommunication)_createDemoCommunication()
                    : _createBusCommunication();
            }
            return _bootLoaderCommunication;
        }
    }
}
