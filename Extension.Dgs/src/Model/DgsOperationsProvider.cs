/*
 * Builds the DG/S read operations that several gateway models run after connecting: the device configuration
 * byte (property 219 of the gateway object) and the names of all groups of every output.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Model;
using Extension.Dgs.Devices;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Bus.Common;

namespace Extension.Dgs.Model
{
    public class DgsOperationsProvider
    {
        private const byte PropertyWithDeviceConfiguration = 219;

        private readonly IBuilder _builder;
        private readonly byte _communicationObject;

        public DgsOperationsProvider(IBuilder builder, byte communicationObject)
        {
            _builder = builder;
            _communicationObject = communicationObject;
        }

        public IOperation CreateReadDeviceConfigurationOperation(DgsDeviceBase device)
        {
            return _builder.ReadProperty(PropertyWithDeviceConfiguration, _communicationObject, 1, PropertyDataType.UnsignedChar, device.OnDeviceConfigurationRead, 1)
                .BuildOperation("Read.DeviceConfiguration");
        }

        public IEnumerable<IOperation> CreateReadGroupNameOperations(DgsDeviceBase device)
        {
            return Enumerable.Range(0, device.NumberOfDaliOutputs)
                .SelectMany(channel => Enumerable.Range(0, device.NumberOfGroupsPerOutput)
                    .Select(group => device.CreateReadItemNameOperation(GroupOrDevice.Group, (byte)group, (byte)channel)))
                .ToList();
        }
    }
}
