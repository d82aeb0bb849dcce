/*
 * Shared light-controller part for the Dlrx devices, built on the light-controller base with a
 * reference to the DALI part. It schedules the cyclic status reads for all outputs and sensors.
 * Each light output is named after a DALI group looked up by the output's index, falling back to
 * G1, G2 and so on.
 */
using Extension.DALI.Model;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Interfaces;
using Extension.LightDevices.Devices;
using Extension.LightDevices.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Falcon;
using Knx.Bus.Common;

namespace Extension.Dlrx.Devices
{
    public abstract class DlrxLightDeviceBase : XLrsxDevice
    {
        /// <summary>
        /// Kept only to look up group names for GetOutputName.
        /// </summary>
        private readonly IDaliDevice _daliDevice;

        protected DlrxLightDeviceBase(ICommunicationController communicationController, byte numberOfChannels, byte numberOfLightSensors, IDaliDevice daliDevice)
            : base(communicationController, numberOfChannels, numberOfLightSensors)
        {
            _daliDevice = daliDevice;
        }

        public override void ScheduleAllOutputsStatusRefresh()
        {
            // Removes previously scheduled operations first, so a repeated call replaces the
            // cyclic reads instead of duplicating them.
            ClearAllScheduledOperations();

            // The switch and brightness reads cover NumberOfOutputs values and the sensor read
            // covers NumberOfLightSensors; each result goes to the matching handler of the base
            // class.
            CommunicationController.Schedule(CreateOperationForAllChannels(TalmevioPropertyForFunction.OutputSwitch, TalmevioObjectForFunction.CurrentFunction, OnSwitchStatusesReceivedForAllChannes, NumberOfOutputs), Priority.High, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateOperationForAllChannels(TalmevioPropertyForFunction.Brigntess, TalmevioObjectForFunction.CurrentFunction, OnBrightnessValuesReceived, NumberOfOutputs), Priority.High, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateOperationForAllChannels(TalmevioPropertyForFunction.Sensor, TalmevioObjectForFunction.CurrentFunction, OnSensorsValuesReceived, NumberOfLightSensors), Priority.High, ExecutionMode.Cyclic);
            // The staircase, slave and light control statuses each come from one read sized by
            // NumberOfOutputs.
            CommunicationController.Schedule(CreateStaircaseStatusRefreshOperation(), Priority.High, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateSlaveStatusRefreshOperation(), Priority.High, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateLightControlStatusRefreshOperation(), Priority.High, ExecutionMode.Cyclic);

            // Function status is then refreshed one output index at a time.
            for (byte index = 0; index < NumberOfOutputs; index++)
            {
                ScheduleFunctionStatusRefresh(index);
            }
        }

        public override string GetOutputName(byte outputIndex)
        {
            // Asks the DALI part for a group with 0 and the output index as arguments. An empty or
            // null name gives G plus the one-based index, so output 2 with no name reads G3.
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
                .ReadProperty(20, 9, NumberOfOutputs, PropertyDataType.UnsignedChar, OnLightControlReceivedForAllChannels, 1)
                .BuildOperation("Read.LightControlStatus.All");
        }
    }
}
