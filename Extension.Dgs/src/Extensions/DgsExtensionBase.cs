/*
 * Shared base for the DG/S extensions, parameterized by the device type it hosts. The constructor
 * records the output count and the device type. InitializeSimulationMode builds a simulated device
 * and fills it with canned gateway answers for each output. GetModule gives the container the
 * generic module that registers the device and its view models; Load then resolves the extension
 * view model from the lifetime scope and builds the channel list from it.
 */
using System;
using Extension.Dgs.Devices;
using Extension.Dgs.IoC;
using Extension.Dgs.ViewModels;
using Extension.DALI.Communication;
using Extension.DALI.Model;
using Extension.DALI.Interfaces;
using Extension.DALI.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.GUI.Utils;
using Autofac;
using Extension.DALI.Extension;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dgs.Extensions
{
    public abstract class DgsExtensionBase<TDev> : DaliExtensionBase<TDev> where  TDev : IDaliDevice 
    {
        private readonly byte _numberOfOutputs;

        /// <summary>
        /// A static constructor of a generic class runs once per closed type, so the dictionary is
        /// added once for each device type, the first time that type is used.
        /// </summary>
        static DgsExtensionBase()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.LightDevices;component/Views/All/DgsxOverview.xaml");
        }

        protected DgsExtensionBase(IBranding branding, byte numberOfOutputs, ushort deviceType, Version minimumApplicationVersion) : base(branding, minimumApplicationVersion)
        {
            _numberOfOutputs = numberOfOutputs;
            DeviceInfo.DeviceType = deviceType;
            // The extension starts with no device properties.
            DeviceInfo.Properties = new DeviceInfoProperty[] { };
        }

        public override void InitializeSimulationMode()
        {
            // The simulated device must exist before properties are generated and answers are
            // written into it; the device name is set last, from the current branding's product
            // line.
            SimulatedDevice = new SimulatedDevice(Branding,_numberOfOutputs,DeviceInfo.DeviceType, this);
            SimulatedDeviceGenerator.GenerateSimulatedProperties(_numberOfOutputs, SimulatedDevice);
            RegisterSimulatedGatewayAnswers();
            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 0x10);
            DeviceBrandingData.DeviceName = GetProductLine(Branding.CurrentBranding);
        }


        /// <summary>
        /// The DG/S answers its requests (parameters on property 202, command on 201) with a frame whose first
        /// byte is the request with bit 7 set, which also ends the polling of 201: ballasts 0-59 and 64 in use,
        /// no failures. A new addressing ends at once, and so does adding a ballast to a group or removing it;
        /// the group of index n is named "Group n+1" and holds ballasts 4n to 4n+3; the configurations of
        /// groups 0-7 and 8-15 (a byte each after the header) name no additional function; their levels and
        /// statuses, a byte each after a header with the segment's first group in the high nibble and the output in
        /// the low one, are off and inactive. The memory read answers DALI firmware 1.16.
        /// </summary>
        private void RegisterSimulatedGatewayAnswers()
        {
            var requests = new[] { Command.RequestUsedAddresses, Command.RequestLampFailures, Command.RequestSlaveFailures,
                Command.RequestSlaveCompare, Command.RequestOnOffSlaves, Command.RequestConflictSlaves };
            // One pass per output: once for the single-output device and twice for the two-output
            // one.
            for (byte channel = 0; channel < _numberOfOutputs; channel++)
            {
                foreach (var request in requests)
                {
                    // Each answer is ten bytes; only the used-addresses answer carries data after
                    // the command and channel bytes, and the rest stay zero.
                    var answer = new byte[10];
                    answer[0] = (byte)((byte)request | 0x80);
                    answer[1] = channel;
                    if (request == Command.RequestUsedAddresses)
                    {
                        // The eight mask bytes are copied starting at offset 2, so they fill bytes
                        // 2 to 9.
                        new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x0F, 0xFF, 0xFF }.CopyTo(answer, 2);
                    }

                    SimulatedDevice.Write(new DeviceInfoProperty { Name = request.CreatePropertyName(channel), ChannelsAware = "NoChannels" }, 0, answer);
                }

                SimulatedDevice.Write(new DeviceInfoProperty { Name = Command.TriggerAddressing.CreatePropertyName(channel), ChannelsAware = "NoChannels" }, 0,
                    new[] { (byte)((byte)Command.ExecutePacket | 0x80) });
                // Each of the ballast addresses 0 to 63 gets an answer for both adding to and
                // removing from a group, which makes 128 writes per output.
                for (byte ballast = 0; ballast < 64; ballast++)
                {
                    foreach (var command in new[] { Command.AddGroupDevice, Command.RemoveGroupDevice })
                        SimulatedDevice.Write(new DeviceInfoProperty { Name = command.CreatePropertyName(channel, ballast, GroupOrDevice.Group), ChannelsAware = "NoChannels" }, 0,
                            new[] { (byte)((byte)command | 0x80) });
                }
                foreach (var segment in new[] { GroupsSegment.Lower, GroupsSegment.Upper })
                {
                    var configurations = new byte[9];
                    // Both segments answer with the same first byte; only the property name
                    // carries the segment.
                    configurations[0] = (byte)((byte)Command.StatusOfAllGroupsLower | 0x80);
                    SimulatedDevice.Write(new DeviceInfoProperty { Name = Command.StatusOfAllGroupsLower.CreatePropertyName(channel, (byte)segment, GroupOrDevice.Group), ChannelsAware = "NoChannels" }, 0, configurations);
                    foreach (var request in new[] { Command.LevelsOfAllGroups, Command.GroupsStatus })
                    {
                        var answer = new byte[9];
                        // The channel fills the low nibble, so the 0 or 1 used here fits; for
                        // channel 1 the byte is the segment value shifted left by four, plus 1.
                        answer[0] = (byte)((byte)segment << 4 | channel);
                        SimulatedDevice.Write(new DeviceInfoProperty { Name = request.CreatePropertyName(channel, (byte)segment, GroupOrDevice.Group), ChannelsAware = "NoChannels" }, 0, answer);
                    }
                }
                for (byte group = 0; group < 16; group++)
                {
                    var name = new byte[40];
                    // The ASCII name goes to the front of a 40-byte buffer whose remaining bytes
                    // stay zero; for example, "Group 16" fills eight bytes.
                    System.Text.Encoding.ASCII.GetBytes($"Group {group + 1}").CopyTo(name, 0);
                    SimulatedDevice.Write(new DeviceInfoProperty { Name = $"Ch{channel}.ReadGroup.{group}.Name", ChannelsAware = "NoChannels" }, 0, name);

                    var members = new byte[10];
                    members[0] = (byte)((byte)Command.GroupAddressMembership | 0x80);
                    members[1] = channel;
                    // Two groups share one byte: group 0 sets byte 2 to 0xF0, group 1 sets byte 2
                    // to 0x0F, and group 15 sets byte 9 to 0x0F.
                    members[2 + group / 2] = group % 2 == 0 ? (byte)0xF0 : (byte)0x0F;
                    SimulatedDevice.Write(new DeviceInfoProperty { Name = Command.GroupAddressMembership.CreatePropertyName(channel, group, GroupOrDevice.Group), ChannelsAware = "NoChannels" }, 0, members);
                }
            }

            // Written once, outside the output loop, because this property name takes no channel.
            SimulatedDevice.Write(new DeviceInfoProperty { Name = Command.FlashChecksum.CreatePropertyName(), ChannelsAware = "NoChannels" }, 0,
                new byte[] { (byte)((byte)Command.FlashChecksum | 0x80), 0, 0, 0, 0, 16, 0, 0, 0 });
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            // Only this branding gets the numeric range; every other branding falls back to the
            // DG/S range.
            if (brandingMode == BrandingMode.MELMENEX)
            {
                return "6197";
            }

            return "DG/S";
        }

        public override Module GetModule()
        {
            // The module registers TDev and the view models that Load resolves next.
            return new DgsModule<TDev>();
        }

        public override void Load()
        {
            // Resolution relies on GetModule's registrations; the view model receives the scoped
            // device, the general tab and the outputs tab.
            var dgsxExtensionViewModel = LifetimeScope.Resolve<DgsxExtensionViewModel<TDev>>();
            ViewModel = dgsxExtensionViewModel;
            InitializeChannelsList(dgsxExtensionViewModel);
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
        }

    }
}
