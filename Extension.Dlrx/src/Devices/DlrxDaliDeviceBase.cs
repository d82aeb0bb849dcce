/*
 * Extends the generic DALI device with what both Dlrx DALI parts share: a cyclic set of DALI
 * status reads, a one-time list of reads after connecting, group-name reads, and three single-byte
 * property reads. Each Create method builds an operation whose callback feeds an On handler. The
 * handlers ignore a null result, update state, and raise AutomaticAddressingRead,
 * DeviceConfigurationRead or EcuRead. Only group names are read from the bus, and GetName falls
 * back to numbered labels when no name is available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Extension.DALI.Model;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Devices;
using Extension.DALI.Interfaces;
using lanleLor.Communication;
using lanleLor.Communication.Operations;
using Extension.Dlrx.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Falcon;
using Knx.Bus.Common;
using Extension.DALI.Communication;

namespace Extension.Dlrx.Devices
{
    public class DlrxDaliDeviceBase : DaliDevice, IDlrxDaliDevice
    {
        public DlrxDaliDeviceBase(IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator, byte numberOfDaliOutputs, byte numberOfBallastsPerOutput, byte numberOfDaliGroups, byte communicationObject, byte communicationProperty)
            : base(helpDisplayer, communicationController, eventAggregator, numberOfDaliOutputs, numberOfBallastsPerOutput, numberOfDaliGroups, communicationObject, communicationProperty)
        {
            // Ballast monitoring is on for every Dlrx DALI part, on top of whatever each subclass
            // enables.
            Capabilities.HasBallastMonitoring = true;
        }

        public override void ScheduleCyclicRefreshOfGeneralData()
        {
            // Clears what the controller holds at High priority or below before scheduling, so
            // calling this again does not stack a second set of cyclic reads.
            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.High);

            // Each output gets the same five cyclic reads; with the single output of both Dlrx
            // parts, that is five operations.
            for (int index = 0; index < NumberOfDaliOutputs; index++)
            {
                byte output = (byte)index;

                CommunicationController.Schedule(CreateReadUsedAddresses(output), Priority.High, ExecutionMode.Cyclic);

                CommunicationController.Schedule(CreateRequestLampFailures(output), Priority.High, ExecutionMode.Cyclic);
                CommunicationController.Schedule(CreateRequestSlaveFailures(output), Priority.High, ExecutionMode.Cyclic);
                CommunicationController.Schedule(CreateRequestSlaveCompare(output), Priority.High, ExecutionMode.Cyclic);

                // Skipped for a part with zero groups; both Dlrx parts have groups, so they always
                // get this read.
                if (NumberOfGroupsPerOutput > 0)
                {
                    CommunicationController.Schedule(CreateRequestSlaveConflicts(output), Priority.High, ExecutionMode.Cyclic);
                }
            }
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            // The three Dlrx-specific reads come first, then the base class's requests, then one
            // group-name read per group and output: 8 for the Dlra part, 16 for the Dlrs part.
            var operationsToBeReturn = new List<IOperationRequest>
            {
                new OperationRequest(CreateReadAutomaticAddressing()),
                new OperationRequest(CreateReadDeviceConfigurationOperation()),
                new OperationRequest(CreateReadEcuOperation())
            };

            operationsToBeReturn.AddRange(base.GetOperationRequestsToBeExecutedAfterConnecting());

            for (byte output = 0; output < NumberOfDaliOutputs; output++)
            {
                for (byte group = 0; group < NumberOfGroupsPerOutput; group++)
                {
                    operationsToBeReturn.Add(new OperationRequest(CreateReadItemNameOperation(GroupOrDevice.Group, group, output)));
                }
            }

            return operationsToBeReturn;
        }

        /// <summary>
        /// Creates the operation to read the output/device name.
        /// </summary>
        /// <param name="groupOrSlave">Defines if name from a group or device should be read</param>
        /// <param name="index">The index of output/device name.</param>
        /// <returns></returns>
        public override IOperation CreateReadItemNameOperation(GroupOrDevice groupOrSlave, byte index, byte channel)
        {
            // Returns a BlankOperation instead of a read, so only group names ever reach
            // OnNameRead.
            if (groupOrSlave == GroupOrDevice.Device)
            {
                return new BlankOperation();
            }

            return OperationsHelper.CreateReadGroupNameReadOperation(channel, index, CommunicationObject, Builder, data => OnNameRead(channel, index, data));
        }

        public override string GetName(byte output, byte index, GroupOrDevice groupOrDevice, bool waitForOperationToEnd = false, bool scheduleNameReadIfNotReadYet = false)
        {
            DaliOutput daliOutput = OutputsInternal[output];

            try
            {
                // For a group, an index beyond the output's groups makes ElementAt throw, and the
                // catch returns a label such as G3 for index 2. A device always gets the plain
                // number, for example 3 for index 2.
                if (groupOrDevice == GroupOrDevice.Group)
                {
                    return daliOutput.DaliGroups.ElementAt(index).GroupConfiguration.Name;
                }
            }
            catch (Exception)
            {
                if (groupOrDevice == GroupOrDevice.Group)
                {
                    return $"G{index + 1}";
                }

                return $"{index + 1}";
            }

            return $"{index + 1}";
        }

        public IOperation CreateReadAutomaticAddressing()
        {
            // The operation is named after the command string, which is also the key under which
            // simulation mode registers its one-byte answer.
            return Builder.ReadProperty(220, CommunicationObject, 1, PropertyDataType.UnsignedChar, OnAutomaticAddressingRead, 1).BuildOperation(Command.ListenDistributeAutomaticAddressingCommand.ToString());
        }

        public IOperation CreateReadDeviceConfigurationOperation()
        {
            return Builder.ReadProperty(219, CommunicationObject, 1, PropertyDataType.UnsignedChar, OnDeviceConfigurationRead, 1).BuildOperation(Command.ListenDistributeDeviceMonitoringParametersCommand.ToString());
        }

        public IOperation CreateReadEcuOperation()
        {
            return Builder.ReadProperty(9, 0, 9, PropertyDataType.UnsignedChar, OnEcuRead, 1).BuildOperation(Command.ListenDistributeSerialNumberCommand.ToString());
        }

        protected void OnAutomaticAddressingRead(IEnumerable<byte> data)
        {
            if (data == null)
            {
                return;
            }

            // Only the first byte is used, and only the first output's flag is set; any nonzero
            // value counts as active.
            byte automaticAddressing = data.ElementAt(0);
            AutomaticAddressingRead?.Invoke(this, automaticAddressing);
            Outputs.ElementAt(0).AutomaticAddressingActive = automaticAddressing != 0;
        }

        protected override void OnNameRead(byte outputIndex, byte itemIndex, IEnumerable<byte> data)
        {
            if (data != null)
            {
                var name = Encoding.Default.GetString(data.ToArray());
                // Strips NUL characters so a zero-padded name buffer yields just the text: 40
                // bytes holding Group 1 followed by 33 zeros become Group 1.
                name = name.Replace("\0", string.Empty);

                OnNameRead(new NameReadEventArgs(outputIndex, itemIndex, GroupOrDevice.Group, name));
            }
        }

        protected void OnDeviceConfigurationRead(IEnumerable<byte> data)
        {
            if (data == null)
            {
                return;
            }

            byte configuration = data.ElementAt(0);
            // Stored before the event is raised, so handlers that read DeviceConfiguration see the
            // new value.
            DeviceConfiguration = configuration;
            DeviceConfigurationRead?.Invoke(this, configuration);
        }

        protected void OnEcuRead(IEnumerable<byte> data)
        {
            if (data == null)
            {
                return;
            }

            // Turned into an array so subscribers get a materialized sequence they can enumerate
            // more than once.
            data = data.ToArray();
            EcuRead?.Invoke(this, data);
        }

        public event EventHandler<byte> AutomaticAddressingRead;

        public event EventHandler<byte> DeviceConfigurationRead;

        public event EventHandler<IEnumerable<byte>> EcuRead;
    }
}
