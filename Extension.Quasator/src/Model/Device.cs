/*
 * Turns device actions into bus operations. Each method chains property writes, and for switching
 * also a read, on the injected IBuilder. Every call uses CommunicationConsts.PropertyId with Bit1
 * data. The named operation is then scheduled for immediate execution on the communication
 * controller's instance. No method waits for the bus to finish.
 */
using Autofac;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Quasator.Utils;
using Knx.Bus.Common;
using System;
using System.Collections.Generic;

namespace lanleLor.Quasator.Model
{
    public class Device : IDevice
    {
        private readonly ICommunicationControllerService _communicationControllerService;
        private readonly IBuilder _builder;

        public Device(ICommunicationControllerService communicationControllerService, IBuilder builder)
        {
            _communicationControllerService = communicationControllerService;
            _builder = builder;
        }

        public void EnableReset(bool enable)
        {
            // The payload is one of the two QuasatorProperties byte arrays, and the operation name says
            // which action was requested.
            byte[] resetChangeData = enable ? QuasatorProperties.On : QuasatorProperties.Off;

            IOperation operation = _builder
                .WriteProperty(CommunicationConsts.PropertyId, 5,
                               resetChangeData, PropertyDataType.Bit1, 12)
                .BuildOperation(enable ? "EnableReset" : "DisableReset");

            // Only schedules the operation and returns; success or failure on the bus is not
            // reported back to the caller.
            _communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(operation);
        }

        public void ResetMeters()
        {
            // A single write of QuasatorProperties.On to a different element of the same object
            // triggers the reset; no Off value is written afterwards by this method.
            IOperation operation = _builder
                .WriteProperty(CommunicationConsts.PropertyId, 5,
                               QuasatorProperties.On, PropertyDataType.Bit1, 13)
                .BuildOperation("ResetMeters");

            _communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(operation);
        }

        public void StartMeter(QuasatorProperties.MeterSymbol meterSymbol)
        {
        }

        public void SwitchOutput(CommunicationObject communicationObject, bool desiredState, Action<IEnumerable<byte>> actionCallbackOnSwitchState)
        {
            byte[] switchChangeData = desiredState ? QuasatorProperties.On : QuasatorProperties.Off;

            // The write and a read of the same element go into one operation. The callback
            // therefore receives the bytes read after the write. The enum value is cast to a byte
            // to pick the object, and its member name becomes the operation name.
            _communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(_builder
                .WriteProperty(CommunicationConsts.PropertyId, (byte)communicationObject,
                               switchChangeData, PropertyDataType.Bit1, 1)
                .ReadProperty(CommunicationConsts.PropertyId, (byte)communicationObject,
                              1, PropertyDataType.Bit1, actionCallbackOnSwitchState, 1)
                .BuildOperation(communicationObject.ToString()));
        }
    }
}
