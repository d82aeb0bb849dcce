using DRAVEVIO.DALI.Model;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Interfaces;
using Extension.LightDevices.Devices;
using Extension.LightDevices.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Falcon;

namespace Extension.Dlrx.Devices
{
    public abstract class DlrxLightDeviceBase : XLrsxDevice
    {
        private readonly IDaliDevice _daliDevice;

        protected DlrxLightDeviceBase(ICommunicationController communicationController, byte numberOfChannels, byte numberOfLightSensors, IDaliDevice daliDevice)
            : base(communicationController, numberOfChannels, numberOfLightSensors)
        {
            _daliDevice = daliDevice;
        }

        public override void ScheduleAllOutputsStatusRefresh()
        {
            ClearAllScheduledOperations();

            CommunicationController.Schedule(CreateOperationForAllChannels(TalmevioPropertyForFunction.SwitchValues, TalmevioObjectForFunction.Switching, OnSwitchStatusesReceivedForAllChannes, NumberOfOutputs), Priority.High, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateOperationForAllChannels(TalmevioPropertyForFunction.BrightnessValues, TalmevioObjectForFunction.Switching, OnBrightnessValuesReceived, NumberOfOutputs), Priority.High, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateOperationForAllChannels(TalmevioPropertyForFunction.BarValues, TalmevioObjectForFunction.Switching, OnSensorsValuesReceived, NumberOfLightSensors), Priority.High, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateStaircaseStatusRefreshOperation(), Priority.High, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateSlaveStatusRefreshOperation(), Priority.High, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateLightControlStatusRefreshOperation(), Priority.High, ExecutionMode.Cyclic);

            for (byte index = 0; index < NumberOfLightSensors; index++)
            {
                ScheduleFunctionStatusRefresh(index);
            }
        }

        public override string GetOutputName(byte outputIndex)
        {
            string outputName = _daliDevice.GetGroup(0, outputIndex).GroupConfiguration.Name;
            if (string.IsNullOrEmpty(outputName))
            {
                return $"G{outputIndex + 1}";
            }

            return outputName;
        }

        private IOperation CreateStaircaseStatusRefreshOperation()
        {
            return OperationBuilder
                .ReadProperty(20, 7, NumberOfOutputs, PropertyDataType.UnsignedChar, OnStaircaseControlReceivedForAllChannels, 1)
                .BuildOperation("Read.StairControlStatus.All");
        }

        private IOperation CreateSlaveStatusRefreshOperation()
        {
            return OperationBuilder
                .ReadProperty(20, 8, NumberOfOutputs, PropertyDataType.UnsignedChar, OnSlaveControlReceivedForAllChannels, 1)
                .BuildOperation("Read.SlaveControlStatus.All");
        }

        private IOperation CreateLightControlStatusRefreshOperation()
        {
            return OperationBuilder
                .ReadProperty(20, 8, NumberOfOutputs, PropertyDataType.UnsignedChar, OnLightControlReceivedForAllChannels, 1)
                .BuildOperation("Read.LightControlStatus.All");
        }
    }
}
