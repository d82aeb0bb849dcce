/*
 * When the user moves from one navigation page to another on a classic DALI or light-controller
 * device, decides which kind of help topic the new page belongs to and publishes the matching help
 * file through the event aggregator. Each page category has a predicate over the new and old page,
 * and the single category that matches picks the file. Moves between DALI output pages publish
 * nothing, and neither do moves between group pages with the same sensor support on a device
 * without offset groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Events;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using lanleLor.Talmevio.ViewModels.Dali.DeviceTab;
using lanleLor.Talmevio.ViewModels.LightController;
using Extension.DALI.Model;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.Navigation
{
    class DaliTransition
    {
        private readonly LightDeviceDescription _description;
        private readonly IEventAggregator _eventAggregator;
        private readonly DaliHelpUtil _daliHelpUtil;
        /// <summary>
        /// Autofac delegate factory: callers pass the description and the container supplies the
        /// event aggregator.
        /// </summary>
        public delegate DaliTransition Factory(LightDeviceDescription description);

        internal DaliTransition(LightDeviceDescription description, IEventAggregator eventAggregator)
        {
            _description = description;
            _eventAggregator = eventAggregator;
            _daliHelpUtil = new DaliHelpUtil();
        }

        /// <summary>
        /// Publishes message to main window about leaving a page. The main window then refreshes the help page with corresponding content.
        /// </summary>
        internal void NotifyOnTransition(ViewModelBase oldPage, ViewModelBase page) 
        {
            // New-generation devices never change the help topic here.
            if (_description.IsDaliNewGeneration) { return; }

            // The lambdas receive (page, oldPage), so q is the page being left. SingleOrDefault
            // throws InvalidOperationException if two predicates match; if none match, it returns
            // the default pair, whose Key is default(DaliPageCategory).
            var transitionResult = new Dictionary<DaliPageCategory, Func<ViewModelBase, ViewModelBase, bool>> 
            {
                { DaliPageCategory.General, (p, q)=> TransitionToGeneral(p)},
                { DaliPageCategory.Output, (p, q)=> TransitionToDali(q, p)},
                { DaliPageCategory.LightControllerGroup, (p, q)=> TransitionToLightControllerGroupTab(q, p as TalmevioViewModel) },
                { DaliPageCategory.Emergency, (p, q)=> TransitionToEmergencyTab(p)},
                { DaliPageCategory.All, (p, q)=> TransitionToAllPage(p)},
            }.SingleOrDefault(i => i.Value.Invoke(page, oldPage));

            if (transitionResult.Key == DaliPageCategory.NoChange) { return; }

            // The Uri constructor needs an absolute path or URI from GetFile and throws
            // UriFormatException otherwise.
            _eventAggregator.GetEvent<HelpChangeEvent>().Publish(new Uri(_daliHelpUtil.GetFile(transitionResult.Key)));
        }

        private static bool TransitionToGeneral(ViewModelBase page)
        {
            return page is DaliDeviceViewModel;
        }

        /// <summary>
        /// Checks if page is a DALI page or General page and the last opened page was neither.
        /// </summary>
        /// <returns>bool</returns>
        internal bool TransitionToDaliOrGeneral(ViewModelBase oldPage, ViewModelBase page)
        {
            return IsDaliPageOrGeneral(page) && !IsDaliPageOrGeneral(oldPage);
        }

        /// <summary>
        /// Checks if page is a DALI page and the last opened page was not.
        /// </summary>
        /// <returns>bool</returns>
        internal bool TransitionToDali(ViewModelBase oldPage, ViewModelBase page)
        {
           return IsDaliPage(page) && !IsDaliPage(oldPage);
        }

        /// <summary>
        /// Checks if page is a DALI page.
        /// </summary>
        /// <param name="page"></param>
        /// <returns>bool</returns>
        internal bool IsDaliPage(ViewModelBase page)
        {
            return page is DaliAddressesAndGroupsViewModel;
        }

        /// <summary>
        /// Checks if page is a DALI page or General page.
        /// </summary>
        /// <returns>bool</returns>
        internal bool IsDaliPageOrGeneral(ViewModelBase page)
        {
            return page is DaliAddressesAndGroupsViewModel || page is DaliDeviceViewModel;
        }

        internal bool IsAllPage(ViewModelBase page)
        {
            return page is lanleLor.Talmevio.ViewModels.All.AllViewModelBase;
        }

        internal bool TransitionToAllPage(ViewModelBase page)
        {
            return page is lanleLor.Talmevio.ViewModels.All.AllViewModelBase;
        }

        internal bool TransitionToEmergencyTab(ViewModelBase page)
        {
            return page is lanleLor.Talmevio.ViewModels.EmergencyLight.DaliEmergencyViewModel;
        }

        /// <summary>
        /// Checks if page is among subpages of group tab and the last opened page was not from group tab.
        /// </summary>
        /// <returns>bool</returns>
        internal bool TransitionToLightControllerGroupTab(ViewModelBase oldPage, ViewModelBase page)
        {
            if (!IsLightControllerPage(page))
                return false;

            var offsetGroups = _description.LightControllerParams.HasOffsetGroups;
            var oldPageType = !IsLightControllerPage(oldPage);
            // Publishes when offset groups are supported, when arriving from a page that is not a
            // group page, or when sensor support differs between the two channels. Example: with
            // NumberOfSensors 2, moving from channel 1 to channel 2 changes support and publishes,
            // while moving from 0 to 1 does not. The cast of oldPage only runs once it is known to
            // be an TalmevioViewModel.
            var offsetGroupsNoChange = oldPageType || ChangeInSupportedLightControllerProperties(oldPage as TalmevioViewModel, page as TalmevioViewModel);

            return IsLightControllerPage(page) && (offsetGroups || offsetGroupsNoChange);
        }

        internal bool SupportsLightSensor(int id)
        {
            // Channels are zero-based, so with 2 sensors only channels 0 and 1 support a light
            // sensor.
            return id < _description.LightControllerParams.NumberOfSensors;
        }

        private static bool IsLightControllerPage(ViewModelBase page)
        {
            return page is TalmevioViewModel;
        }

        private bool ChangeInSupportedLightControllerProperties(TalmevioViewModel oldPage, TalmevioViewModel page)
        {
            // True exactly when one of the two channels supports a sensor and the other does not.
            return (SupportsLightSensor(oldPage.Channel) && !SupportsLightSensor(page.Channel)) ||
                   (!SupportsLightSensor(oldPage.Channel) && SupportsLightSensor(page.Channel));
        }
    }
}
