/*
 * Decides which bus reads run over and over for the page the user is viewing, and queues one-off
 * name and brightness reads. Each Enable method first drops the controller's low-priority work. It
 * then schedules a new batch of refresh operations, built by the PropertiesGenerator, for one
 * channel or for every output. The overview and detail views also queue single reads for slave and
 * group names that have not been read yet. Initialize must run before any scheduling call, because
 * it creates the generator from the device description.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.Services;
using Extension.DALI.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Talmevio.Communication.Filter
{
    public class NewDaliGenerationCommunicationFilter:INewDaliGenerationCommunicationFilter,INameReader
    {

        private readonly IDaliItemsDataManager _daliItemsDataManager;
        private readonly IConfigurationProvider _configurationProvider;
        private readonly ICommunicationControllerService _communicationControllerService;

        /// <summary>
        /// Both fields stay null until Initialize runs. Every scheduling method calls the
        /// generator, so calling one of them before Initialize fails on the null generator.
        /// </summary>
        private PropertiesGenerator _propertiesGenerator;
        private LightDeviceDescription _lightDeviceDescription;

        public NewDaliGenerationCommunicationFilter(
            IDaliItemsDataManager daliItemsDataManager,
            IConfigurationProvider configurationProvider,
            ICommunicationControllerService communicationControllerService)
        {
            _daliItemsDataManager = daliItemsDataManager;
            _configurationProvider = configurationProvider;
            _communicationControllerService = communicationControllerService;
            // The instance is handed to the configuration provider here, during construction,
            // which is before Initialize has set the description and the generator.
            _configurationProvider.Initialize(this);
        }

        /// <summary>
        /// Only the page-specific Enable methods set this. EnableGeneralProperties,
        /// ScheduleNameRead and ScheduleBrightnessRead leave it unchanged.
        /// </summary>
        public byte SelectedChannel { get; private set; }

        public void Initialize(LightDeviceDescription lightDeviceDescription)
        {
            _lightDeviceDescription = lightDeviceDescription;
            _propertiesGenerator = new PropertiesGenerator(lightDeviceDescription);
        }

        public void EnableGeneralProperties()
        {
            // Returning here also skips the removal below, so whatever low-priority operations
            // were scheduled before keep running.
            if (_lightDeviceDescription.DaliParams == null)
            {
                return;
            }


            var communicationController = _communicationControllerService.ControllerInstance;

            // Removing the previous low-priority set first stops reads from an earlier page from
            // piling up next to the new set.
            communicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Low);

            // Each output gets its own batch of six refresh reads. For example, with
            // NumberOfOutputs = 4, channels 0 to 3 are scheduled as four batches, 24 operations in
            // all.
            for (var i = 0; i < _lightDeviceDescription.DaliParams.NumberOfOutputs; i++)
            {
                communicationController.Schedule(new IOperation[]
                                                     {
                                                         _propertiesGenerator.CreateReadUsedAddresses((byte)i),
                                                         _propertiesGenerator.CreateRequestSlaveCompare((byte)i),
                                                         _propertiesGenerator.CreateRequestLampFailures((byte)i), 
                                                         _propertiesGenerator.CreateRequestSlaveFailures((byte)i),
                                                         _propertiesGenerator.CreateRequestChannelStatus((byte)i),
                                                         _propertiesGenerator.CreateRequestSlaveConflictsProperty((byte)i)
                                                     }
                                                 , Priority.Low, ExecutionMode.Refresh);
            }
        }

        /// <summary>
        /// This is the per-channel page. Compared with the general batch, it adds on/off,
        /// emergency-capable and framing-error reads, giving nine operations.
        /// </summary>
        public void EnableDaliPageProperties(byte channel)
        {
            SelectedChannel = channel;

            var communicationController = _communicationControllerService.ControllerInstance;

            communicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Low);

            // Unlike the general, overview, group-detail and emergency methods, this one also
            // calls Clear on the controller after removing the low-priority operations.
            communicationController.Clear();
            communicationController.Schedule(new IOperation[]
                                                 {
                                                     _propertiesGenerator.CreateReadUsedAddresses(channel),
                                                     _propertiesGenerator.CreateRequestSlaveCompare(channel),
                                                     _propertiesGenerator.CreateRequestLampFailures(channel),
                                                     _propertiesGenerator.CreateRequestSlaveFailures(channel),
                                                     _propertiesGenerator.CreateRequestSlaveConflictsProperty(channel),
                                                     _propertiesGenerator.CreateReadSlaveOnOffProperty(channel),
                                                     _propertiesGenerator.CreateRequestChannelStatus(channel),
                                                     _propertiesGenerator.CreateRequestEmergencyCapable(channel),
                                                     _propertiesGenerator.CreateReadFramingErrors(channel)
                                                 }, Priority.Low, ExecutionMode.Refresh);
        }

        public void EnableOverviewRelatedProperties(byte channel)
        {
            SelectedChannel = channel;

            // Enabled devices and groups are grouped into offsets using 7, the same value that
            // CalculateOffset uses in the slave detail view. ToList queries the data manager once,
            // so the level reads and the status reads are built from the same offsets.
            var deviceOffsets =
                _daliItemsDataManager.GetEnabledDevicesGrouppedInOffsets(channel, 7)
                    .ToList();
            var groupOffsets =
                _daliItemsDataManager.GetEnabledGroupsGrouppedInOffsets(channel, 7).ToList();

            // These Select queries are lazy. They are enumerated only when AddRange copies them
            // into the list below.
            var readDeviceLevelProperties = deviceOffsets
                .Select(doffset => _propertiesGenerator.CreateReadLevelOperation(doffset, channel, GroupOrDevice.Device));
            var readGroupLevelProperties = groupOffsets
                .Select(goffset => _propertiesGenerator.CreateReadLevelOperation(goffset, channel, GroupOrDevice.Group));

            var readDeviceStatusProperties = deviceOffsets
                .Select(deviceOffset => _propertiesGenerator.CreateReadStatus(channel, deviceOffset, GroupOrDevice.Device));
            var readGroupStatusProperties = groupOffsets
                .Select(groupOffset => _propertiesGenerator.CreateReadStatus(channel, groupOffset, GroupOrDevice.Group));


            var communicationController = _communicationControllerService.ControllerInstance;

            communicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Low);

            // Order of the scheduled batch: used addresses and emergency-capable first, then
            // device levels, group levels, device statuses and group statuses. If a channel has no
            // enabled devices or groups, only the first two operations are scheduled.
            var list = new List<IOperation>
                           {
                               _propertiesGenerator.CreateReadUsedAddresses(channel),
                               _propertiesGenerator.CreateRequestEmergencyCapable(channel)
                           };
            list.AddRange(readDeviceLevelProperties);
            list.AddRange(readGroupLevelProperties);
            list.AddRange(readDeviceStatusProperties);
            list.AddRange(readGroupStatusProperties);

            communicationController.Schedule(list, Priority.Low, ExecutionMode.Refresh);

            // Name reads are queued separately as single executions, so they run once rather than
            // joining the refresh set.
            EnablePropertiesForReadingSlavesAndGroupNames(channel);
        }

        public void EnableDetailedViewRelatedPropertiesForGroup(byte channel, byte groupId)
        {
            SelectedChannel = channel;

            var communicationController = _communicationControllerService.ControllerInstance;

            communicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Low);

            // For a group, this covers that group's level and status plus the channel-wide
            // address, failure and emergency-capable reads. The controller is not cleared here.
            communicationController.Schedule(new IOperation[]
                                                 {
                                                     _propertiesGenerator.CreateReadLevelOperation(groupId, channel, GroupOrDevice.Group),
                                                     _propertiesGenerator.CreateReadUsedAddresses(channel),
                                                     _propertiesGenerator.CreateRequestLampFailures(channel),
                                                     _propertiesGenerator.CreateRequestSlaveFailures(channel),
                                                     _propertiesGenerator.CreateReadGroupStatusOperation(groupId,channel),
                                                     _propertiesGenerator.CreateRequestEmergencyCapable(channel)
                                                 }, Priority.Low, ExecutionMode.Refresh);

            EnablePropertiesForReadingSlavesAndGroupNames(channel);
        }

        public void EnableDetailedViewRelatedPropertiesForSlave(byte channel, byte slaveNumber)
        {
            SelectedChannel = channel;

            var communicationController = _communicationControllerService.ControllerInstance;
            communicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Low);
            // The slave detail view also clears the controller, as EnableDaliPageProperties does.
            communicationController.Clear();
            // The status read uses the offset block that contains slaveNumber, calculated with the
            // same 7 as the overview. The slave's status therefore arrives through the same kind
            // of block read that the overview uses.
            communicationController.Schedule(new IOperation[]
                                                 {
                                                     _propertiesGenerator.CreateReadDeviceStatusOperation(slaveNumber,channel),
                                                     _propertiesGenerator.CreateReadLevelOperation(slaveNumber, channel,GroupOrDevice.Device),
                                                     _propertiesGenerator.CreateReadUsedAddresses(channel),
                                                     _propertiesGenerator.CreateRequestLampFailures(channel),
                                                     _propertiesGenerator.CreateRequestSlaveFailures(channel),
                                                     _propertiesGenerator.CreateReadSlaveTimersOperation(slaveNumber,channel),
                                                     _propertiesGenerator.CreateReadStatus(channel,
                                                                                           _daliItemsDataManager
                                                                                               .CalculateOffset(slaveNumber,
                                                                                                                7),GroupOrDevice.Device)
                                                 }, Priority.Low, ExecutionMode.Refresh);

            EnablePropertiesForReadingSlavesAndGroupNames(channel);
        }

        public void EnableEmergencyPageProperties(byte channel)
        {
            SelectedChannel = channel;

            // ToArray fixes the device list once. If no device is emergency-capable, only the
            // emergency-capable request itself is scheduled.
            var emergencyCapableSlaves = _configurationProvider.GetEmergencyCapableDevices(channel).ToArray();
            var propertiesNumberForRead = new List<IOperation>() {_propertiesGenerator.CreateRequestEmergencyCapable(channel)};
            // SelectMany flattens the several refreshable properties produced per device into one
            // list, in device order.
            propertiesNumberForRead.AddRange(emergencyCapableSlaves.SelectMany(
                index => _propertiesGenerator.CreateReadAllEmergencyDeviceDataOperations(channel, index)));

            var communicationController = _communicationControllerService.ControllerInstance;
            communicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Low);
            communicationController.Schedule(
                propertiesNumberForRead, Priority.Low, ExecutionMode.Refresh);
        }

        /// <summary>
        /// This runs the read once, at low priority. It neither removes the current refresh set nor
        /// changes SelectedChannel.
        /// </summary>
        public void ScheduleNameRead(byte channel, byte number, GroupOrDevice groupOrDevice)
        {
            _communicationControllerService.ControllerInstance
                                           .ScheduleOperationForSingleExecution(
                                               _propertiesGenerator.CreateReadItemNameOperation(groupOrDevice, number, channel),
                                               Priority.Low);
        }

        /// <summary>
        /// Like ScheduleNameRead, this reads the level once without touching the refresh set.
        /// </summary>
        public void ScheduleBrightnessRead(byte channel, byte number, GroupOrDevice groupOrDevice)
        {
            _communicationControllerService.ControllerInstance
                                           .ScheduleOperationForSingleExecution(
                                               _propertiesGenerator.CreateReadLevelOperation(number, channel, groupOrDevice),
                                               Priority.Low);
        }

        /// <summary>
        /// Only enabled slaves and groups whose names are still unread get a read, so repeated page
        /// switches do not re-read names already known. Each read is queued as its own single
        /// execution.
        /// </summary>
        private void EnablePropertiesForReadingSlavesAndGroupNames(byte channel)
        {
            var readSlaveNamesOperations =
                _daliItemsDataManager.GetEnabledSlavesWithNotReadName(channel)
                                     .Select(slaveIndex=>_propertiesGenerator.CreateReadItemNameOperation(GroupOrDevice.Device, slaveIndex, channel));
            var readGroupNamesOperations =
                _daliItemsDataManager.GetEnabledGroupsWithNotReadName(channel)
                                     .Select(groupIndex => _propertiesGenerator.CreateReadItemNameOperation(GroupOrDevice.Group, groupIndex, channel));

            // ToList runs each query exactly once, at this point. All slave-name operations are
            // queued before any group-name operation.
            readSlaveNamesOperations.ToList().ForEach(d => _communicationControllerService.ControllerInstance.ScheduleOperationForSingleExecution(d,Priority.Low));
            readGroupNamesOperations.ToList().ForEach(d => _communicationControllerService.ControllerInstance.ScheduleOperationForSingleExecution(d,Priority.Low));
        }
    }
}
