/*
 * Shows one group's name with a background colour mapped from the name, plus a warning sign when
 * the group's own check reports messages. UpdateUnicastGroupStatus is the single entry point for
 * both construction and later changes. It first moves the update-event subscription to the given
 * group, then reruns the group check and sets the sign. Because the subscription calls the same
 * method, the sign follows every update the group raises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Helpers;
using lanleLor.Ip.IPRS30;
using lanleLor.Utils;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class UnicastGroupNameViewModel : ViewModelBase, IDisposable
    {
        private readonly IUnicastGroupNameToColorMapper _unicastGroupNameToColorMapper;
        private readonly IDispatcherService _dispatcherService;
        private string _name;
        private Brush _color;
        private Visibility _warningSignVisibility = Visibility.Collapsed;

        public UnicastGroupNameViewModel(UnicastGroup unicastGroup, IUnicastGroupNameToColorMapper unicastGroupNameToColorMapper, IDispatcherService dispatcherService)
        {
            _unicastGroupNameToColorMapper = unicastGroupNameToColorMapper;
            _dispatcherService = dispatcherService;
            // Name is not assigned here, so Background stays null until something sets Name.
            UpdateUnicastGroupStatus(unicastGroup);
        }

        public Visibility WarningSignVisibility
        {
            get { return _warningSignVisibility; }
            set
            {
                _warningSignVisibility = value;
                OnPropertyChanged("WarningSignVisibility");
            }
        }    

        public IEnumerable<MessageWithLevel> UnicastGroupValidationMessages { get; set; }

        public UnicastGroup UnicastGroup { get; private set; }
    
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // The brush is created through the dispatcher service, so its thread affinity
                // follows that service rather than the caller. The Name notification below is
                // still raised on the caller's thread.
                _dispatcherService.Invoke(
                    () =>
                    {
                        Background = new SolidColorBrush(_unicastGroupNameToColorMapper.Map(_name));
                    });
                OnPropertyChanged("Name");
            }
        }
    
        public Brush Background
        {
            get { return _color; }
            set
            {
                _color = value;
                OnPropertyChanged("Background");
            }
        }

        internal void UpdateUnicastGroupStatus(UnicastGroup unicastGroup)
        {
            // ReBindEvents reads the current group from the property, so it must run before the
            // property is overwritten on the next line.
            ReBindEvents(UnicastGroup, unicastGroup);
            UnicastGroup = unicastGroup;
            // A null group yields no messages, which collapses the warning sign.
            UnicastGroupValidationMessages = UnicastGroup != null
                ? UnicastGroup.CheckUnicastGroup()
                : Enumerable.Empty<MessageWithLevel>();
            WarningSignVisibility = UnicastGroupValidationMessages.Any() ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ReBindEvents(UnicastGroup oldUnicastGroup, UnicastGroup newUnicastGroup)
        {
            // When the same group is passed again, as happens on every update event, the existing
            // subscription is kept, so the handler is never attached twice. On the first call the
            // current group is null and the check falls through.
            if (oldUnicastGroup != null && oldUnicastGroup.Equals(newUnicastGroup))
            {
                return;
            }

            // Detaching from the current group first means a replaced group no longer drives this
            // view model.
            if (UnicastGroup != null)
            {
                UnicastGroup.UnicastGroupUpdated -= UnicastGroupUpdated;
            }

            UnicastGroup = newUnicastGroup;

            if (UnicastGroup != null)
            {
                UnicastGroup.UnicastGroupUpdated += UnicastGroupUpdated;
            }
        }

        private void UnicastGroupUpdated(object sender, EventArgs e)
        {
            // The sender must be a UnicastGroup, otherwise the cast throws.
            UpdateUnicastGroupStatus((UnicastGroup) sender);
        }
    }
}
