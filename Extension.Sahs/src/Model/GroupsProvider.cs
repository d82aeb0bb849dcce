/*
 * Builds one Group for each group monitoring parameter the service reports and registers the
 * outputs whose energy parameters flag them for that group. GetItems then hands out the list built
 * here unchanged.
 */
using System.Collections.Generic;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Localization;

namespace Extension.Elvotix.Model
{
    class GroupsProvider : IGroupsProvider, IEnergyItemProvider<Group>
    {
        private readonly List<Group> _groups;

        public GroupsProvider(ISahParameterServices parameterServices, IOutputsProvider outputsProvider)
        {
            _groups = new List<Group>();
            var groupMonitoringService = parameterServices.GetService<IGroupMonitoringService>();

            var outputs = outputsProvider.GetItems();
            
            foreach (var parameter in groupMonitoringService.GetAllGroupMonitoringParameters())
            {
                //+1 zero based.. 
                //+1 EnergyMonitor already on list (only measurements from 4th group) but with different index
                var group = new Group(parameterServices, (byte)parameter.ChannelIndex, $"{LocalizableStrings.Messages["Group"]} {parameter.ChannelIndex - 2}");

                // Channels 3 to 6 map to the IsAssignedToGroup1 to 4 flags. A group on any other
                // channel gets no outputs, and an output flagged for several groups is registered
                // in each of them.
                foreach (var output in outputs)
                {
                    if (parameter.ChannelIndex == 3 && output.EnergyMeasurementParameters.IsAssignedToGroup1)
                        group.RegisterOutput(output);
                    if (parameter.ChannelIndex == 4 && output.EnergyMeasurementParameters.IsAssignedToGroup2)
                        group.RegisterOutput(output);
                    if (parameter.ChannelIndex == 5 && output.EnergyMeasurementParameters.IsAssignedToGroup3)
                        group.RegisterOutput(output);
                    if (parameter.ChannelIndex == 6 && output.EnergyMeasurementParameters.IsAssignedToGroup4)
                        group.RegisterOutput(output);
                }

                _groups.Add(group);
            }
        }

        public IEnumerable<Group> GetItems() => _groups;
    }
}
