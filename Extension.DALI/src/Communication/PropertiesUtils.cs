/*
 * Builds the ordered list of operation requests a DALI device runs after connecting. A
 * ConfigurationCommand request always comes first. New-generation devices then get operations from
 * a PropertiesGenerator for each output. Other devices get named properties looked up in
 * deviceInfo, followed by group reads. Each lookup by name uses First, which throws
 * InvalidOperationException when the device has no property with that name.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using Extension.DALI.Model;

namespace Extension.DALI.Communication
{
    public static class PropertiesUtils
    {
        public static IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting(DeviceInfo deviceInfo, LightDeviceDescription deviceDescription, bool readGroupConfig = true)
        {
            var operationRequests = new List<IOperationRequest>();
            // Ten argument bytes: byte 0 is 1, byte 2 is 1 for the old communication model and 0
            // otherwise, and the rest are 0.
            var memoryOperationArguments = new byte[] { 0x01, 0x00, (byte)(deviceDescription.DaliParams.IsOldCommunicationModel ? 1 : 0), 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "ConfigurationCommand"), memoryOperationArguments));

            if (deviceDescription.IsDaliNewGeneration)
            {
                // Clearing and re-adding leaves exactly one ConfigurationCommand request before
                // the per-output reads.
                operationRequests.Clear();
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "ConfigurationCommand"), memoryOperationArguments));

                var propertiesGenerator = new PropertiesGenerator(deviceDescription.IsDaliNewGeneration, deviceDescription.DaliParams.IsOldCommunicationModel);

                // Each output index is cast to byte as the channel. With NumberOfOutputs 2,
                // channels 0 and 1 each get two generated batches and six single reads, in this
                // order.
                for (var i = 0; i < deviceDescription.DaliParams.NumberOfOutputs; i++)
                {
                    operationRequests.AddRange(propertiesGenerator.CreateReadAllSlavesConfigProperties((byte)i).Select(op => new OperationRequest(op)));
                    operationRequests.AddRange(propertiesGenerator.CreateReadAllGroupsConfigProperties((byte)i).Select(op => new OperationRequest(op)));
                    operationRequests.Add(new OperationRequest(propertiesGenerator.CreateReadEnabledSlavesOperation((byte)i)));
                    operationRequests.Add(new OperationRequest(propertiesGenerator.CreateReadUsedAddresses((byte)i)));
                    operationRequests.Add(new OperationRequest(propertiesGenerator.CreateReadConvertersEnabledInEts((byte)i)));
                    operationRequests.Add(new OperationRequest(propertiesGenerator.CreateRequestEmergencyCapable((byte)i)));
                    operationRequests.Add(new OperationRequest(propertiesGenerator.CreateRequestSlaveCompare((byte)i)));
                    operationRequests.Add(new OperationRequest(propertiesGenerator.CreateRequestLampFailures((byte)i)));
                }
            }
            else
            {
                // When present, ReadMemory sits right after ConfigurationCommand, so every later
                // read follows it.
                if (deviceDescription.HasDALIFirmware)
                {
                    operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "ReadMemory")));
                }
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "AutomaticAddressing")));
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "DeviceConfiguration")));
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "EcuVersion")));
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "UsedAddress")));
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "SlaveCompare")));
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "SlaveOnOff")));
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "SlaveConflict")));
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "SlaveFailures")));
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "LampFailures")));
                // Group reads are appended last, after LampFailures.
                AddGroupOperations(operationRequests, deviceInfo, deviceDescription, readGroupConfig);
            }

            return operationRequests;
        }

        /// <summary>
        /// When readGroupConfig is true, adds KNXGroupConfig0 for 8 groups, or KNXGroupConfig0 and
        /// KNXGroupConfig8 for 16 groups. Any other group count gets no config read. The name and
        /// member reads below run even when readGroupConfig is false.
        /// </summary>
        private static void AddGroupOperations(List<IOperationRequest> operationRequests, DeviceInfo deviceInfo, LightDeviceDescription deviceDescription, bool readGroupConfig = true)
        {
            if (readGroupConfig)
            {
                if (deviceDescription.NumberOfGroups == 8)
                    operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "KNXGroupConfig0")));

                if (deviceDescription.NumberOfGroups == 16)
                {
                    operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "KNXGroupConfig0")));
                    operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == "KNXGroupConfig8")));
                }
            }

            // Each group index adds its name and then its member list. With 16 groups, that is
            // G0Name, SlavesInGroup0, and so on up to SlavesInGroup15, 32 requests in all.
            for (var groupIterator = 0; groupIterator < deviceDescription.NumberOfGroups; groupIterator++)
            {
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == $"G{groupIterator}Name")));
                operationRequests.Add(new OperationRequest(deviceInfo.Properties.First(p => p.Name == $"SlavesInGroup{groupIterator}")));
            }
        }
    }
}
