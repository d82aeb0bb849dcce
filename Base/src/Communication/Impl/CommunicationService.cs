/*
 * Runs one operation right away, beside the controller's schedule, through the device access of the
 * program's communication controller, on the selected channel (0 without a connection controller).
 * Its commands still pass the shared command queue, so they take their turn on the bus.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Interfaces;

namespace lanleLor.Communication.Impl
{
    public class CommunicationService : ICommunicationService
    {
        private readonly ICommunicationControllerService _communicationControllerService;
        private readonly IConnectionController _connectionController;

        public CommunicationService(ICommunicationControllerService communicationControllerService, IConnectionController connectionController = null)
        {
            _communicationControllerService = communicationControllerService;
            _connectionController = connectionController;
        }

        public IEnumerable<IOperationResult> ExecuteOperation(IOperation operation)
        {
            var controller = _communicationControllerService.ControllerInstance;
            return operation.Execute(controller.Communication.DeviceAccess, _connectionController?.SelectedChannel ?? 0,
                1000.0 / controller.RefreshRate).ToList();
        }
    }
}
