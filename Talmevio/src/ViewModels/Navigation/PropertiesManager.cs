/*
 * Narrows the shared property panel to the properties that suit the page being opened, by
 * publishing a predicate over the property sequence through the Prism event aggregator. Filter
 * runs on each navigation: it sets all-channels reading, then runs one filter per page kind, and
 * each filter publishes only when its own transition check matches. The All-page name list is
 * built once, may be cut down by ConfigureAllPageFiltering, and is read each time its predicate
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.ViewModels.LightController;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.Navigation
{
    internal class PropertiesManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IConnectionController _connectionController;
        private readonly LightDeviceDescription _description;
        private readonly DaliTransition _transition;
        private readonly DataExtension _dataExtension;
        private readonly List<string> _properties;
        private bool _isConfigurationMode;

        internal PropertiesManager(
            IConnectionController connectionController,
            IEventAggregator eventAggregator,
            DataExtension dataExtension,
            LightDeviceDescription description,
            DaliTransition transition)
        {
            _connectionController = connectionController;
            _eventAggregator = eventAggregator;
            _description = description;
            _transition = transition;
            _dataExtension = dataExtension;
            _isConfigurationMode = false;
            // With no All view the list is empty; with new-style properties it comes from
            // GetNewAllTabProperties, told whether there are 16 groups; otherwise the old list is
            // copied with ToList, so a later Remove edits only this instance's list.
            _properties =
                _description.HasAllView
                    ? description.AllViewParams.SupportsNewProperties
                        ? DlrsConsts.GetNewAllTabProperties(description.NumberOfGroups == 16)
                        : DlrsConsts.OldAllTabProperties.ToList()
                    : new List<string>();
        }

        /// <summary>
        /// Read when the DALI filter is built, so a change takes effect at the next DALI filtering.
        /// </summary>
        public System.Version FirmwareVersion { get; set; }

        #region Public

        public void Filter(ViewModelBase oldPage, ViewModelBase page)
        {
            // New-generation DALI devices skip everything below: nothing is published and
            // all-channels reading is left as it was.
            if (_description.IsDaliNewGeneration)
            {
                return;
            }

            SwitchToAllChannelsReading(page);
            FilterToDaliProperties(oldPage, page);
            FilterToLightControllerProperties(oldPage, page as TalmevioViewModel);
            FilterToAllViewProperties(page);
            FilterToEmergencyProperties(page);
        }

        public void SetConfigurationMode(bool isConfigurationMode, ViewModelBase current)
        {
            // The flag is stored first because FilterToDaliProperties reads it; refiltering at
            // once shows or hides DaliSlaveOnOff without navigating, while other pages pick up the
            // flag at their next DALI transition.
            _isConfigurationMode = isConfigurationMode;
            if (_transition.IsDaliPageOrGeneral(current))
            {
                FilterToDaliProperties();
            }
        }

        public void ConfigureAllPageFiltering()
        {
            // Only old-style All views are trimmed; new-style lists and the empty list stay as
            // built.
            if (!_description.HasAllView || _description.AllViewParams.SupportsNewProperties)
            {
                return;
            }

            // True when any entry's Read dictionary has CurrentFunction 1 or 2.
            var system = _dataExtension.DataExt
                .Select(i => (IDictionary<string, object>) i.Read)
                .Any(read => Convert.ToInt32(read["CurrentFunction"]) == 1 || Convert.ToInt32(read["CurrentFunction"]) == 2);

            if (system)
            {
                // Calling again changes nothing more, since Remove on a missing name leaves the
                // list as it is.
                _properties.Remove("SlaveControl");    
            }            
        }

        #endregion

        #region Private

        private void SwitchToAllChannelsReading(ViewModelBase page)
        {
            // Only the All page with old-style properties turns reading on; every other page
            // passes false, so leaving the All page turns it off.
            _connectionController.CommunicationController.SetAllChannelsReading(
                _transition.IsAllPage(page) && !_description.AllViewParams.SupportsNewProperties, false);
        }

        private void FilterToDaliProperties(ViewModelBase oldPage, ViewModelBase page)
        {
            if (!_transition.TransitionToDaliOrGeneral(oldPage, page))
            {
                return;
            }
            FilterToDaliProperties();
        }

        private void FilterToDaliProperties()
        {
            if (!_description.IsDali)
            {
                return;
            }
            // A deferred query: the Where steps run each time Contains enumerates it, once per
            // property the published predicate tests.
            IEnumerable<string> filter = DlrsConsts.DaliGroups;
            if (_isConfigurationMode)
            {
                filter = filter.Where(i => i != "DaliSlaveOnOff");
            }
            if (_description.IsDali)
            {
                if (!_description.DaliParams.RequestEmergencyCapable(FirmwareVersion))
                {
                    filter = filter.Where(i => i != "EmergencyCapable");
                }
                if (!_description.DaliParams.HasDeviceStatus)
                {
                    filter = filter.Where(i => i != "DeviceConfiguration");
                }
            }
            // Matches on Group, while the light controller and All page filters match on Name.
            _eventAggregator.GetEvent<FilterPropertiesWithPredicateEvent>().Publish(source => source.Where(p => filter.Contains(p.Group)));
        }

        private void FilterToLightControllerProperties(ViewModelBase oldPage, TalmevioViewModel page)
        {
            if (!_transition.TransitionToLightControllerGroupTab(oldPage, page))
            {
                return;
            }
            // Sensor properties, and with offset groups the per-channel control status property,
            // are added only when page.Channel supports a light sensor.
            var properies = DlrsConsts.PropertiesNotRelatedToLightSensor.ToList();
            if (_transition.SupportsLightSensor(page.Channel))
            {
                properies.AddRange(DlrsConsts.PropertiesRelatedToLightSensor);
                if (_description.LightControllerParams.HasOffsetGroups)
                {
                    properies.Add(DlrsConsts.GetControlStatusProperty(page.Channel));
                }
            }
            _eventAggregator.GetEvent<FilterPropertiesWithPredicateEvent>().Publish(source => source.Where(p => properies.Contains(p.Name)));
        }

        private void FilterToEmergencyProperties(ViewModelBase page)
        {
            if (!_transition.TransitionToEmergencyTab(page))
            {
                return;
            }
            _eventAggregator.GetEvent<FilterPropertiesWithPredicateEvent>().Publish(source => source.Where(p => p.Group == "Emergency"));
        }

        private void FilterToAllViewProperties(ViewModelBase page)
        {
            if (!_transition.TransitionToAllPage(page))
            {
                return;
            }
            // _properties is read when the predicate runs, so removals made after publishing still
            // apply.
            _eventAggregator.GetEvent<FilterPropertiesWithPredicateEvent>().Publish(source => source.Where(property => _properties.Contains(property.Name)));
        }

        #endregion
    }
}
