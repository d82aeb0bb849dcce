/*
 * Reads parameters in the background. ExecuteOperations (the device's services) fills
 * AllOperationsToExecute with each channel's read operations; they are scheduled once at low
 * priority, and a channel whose values are needed now is read at high priority.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Services.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace Extension.Elvotix.Communication.Services
{
    public abstract class BackgroundParameterReaderService : IBackgroundParameterReaderService
    {
        private readonly ICommunicationController _communicationController;

        protected BackgroundParameterReaderService(ICommunicationController communicationController)
        {
            _communicationController = communicationController;
            AllOperationsToExecute = new Dictionary<ushort, List<IOperationRequest>>();
        }

        public Dictionary<ushort, List<IOperationRequest>> AllOperationsToExecute { get; }

        public abstract void ExecuteOperations(IParameterServices parameterServices);

        public void StartBackgroundParametersReading(IParameterServices parameterServices)
        {
            AllOperationsToExecute.Clear();
            ExecuteOperations(parameterServices);
            _communicationController.Schedule(AllOperationsToExecute.SelectMany(x => x.Value).ToList(), Priority.Low, ExecutionMode.BackgroundSingle);
        }

        public void ForceBackgroundReadingForChannel(ushort channelIndex)
        {
            if (!AllOperationsToExecute.TryGetValue(channelIndex, out var operations))
                return;
            _communicationController.Schedule(operations, Priority.High, ExecutionMode.OneTime);
            AllOperationsToExecute.Remove(channelIndex);
        }
    }
}
