/*
 * Holds the visibility and enablement state for the buttons under the group-name dialog, and
 * forwards each button to a callback supplied by the owning view model. Accepting the name swaps
 * the create button for the done button and hides cancel, then runs the create callback. Done and
 * cancel only invoke their callbacks.
 */
using System;
using System.Windows;
using lanleLor.Base.ViewModels;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class SelectUnicatGroupNameAdditionalButtonsViewModel : ViewModelBase
    {
        private readonly Action _actionOnClick;
        private readonly Action _actionOnDone;
        private readonly Action _actionOnCancel;

        private Visibility _createButtonVisibility;
        /// <summary>
        /// Done starts collapsed. Create and cancel start at the enum default, which is
        /// Visibility.Visible.
        /// </summary>
        private Visibility _doneButtonVisibility = Visibility.Collapsed;
        private Visibility _cancelButtonVisibility;
        private bool _canAcceptUnicastGroupName;

        public Visibility CreateButtonVisibility
        {
            get { return _createButtonVisibility; }
            set
            {
                _createButtonVisibility = value;
                OnPropertyChanged("CreateButtonVisibility");
            }
        }

        public Visibility DoneButtonVisibility
        {
            get { return _doneButtonVisibility; }
            set
            {
                _doneButtonVisibility = value;
                OnPropertyChanged("DoneButtonVisibility");
            }
        }

        public Visibility CancelButtonVisibility
        {
            get { return _cancelButtonVisibility; }
            set
            {
                _cancelButtonVisibility = value;
                OnPropertyChanged("CancelButtonVisibility");
            }
        }

        /// <summary>
        /// Only the owning view model sets this, on every name edit; this class never changes it
        /// itself.
        /// </summary>
        public bool CanAcceptUnicastGroupName
        {
            get { return _canAcceptUnicastGroupName; }
            set 
            {
                _canAcceptUnicastGroupName = value;
                OnPropertyChanged("CanAcceptUnicastGroupName");
            }
        }

        /// <summary>
        /// The callbacks are stored as given and are not checked, so a null action throws when its
        /// button is used.
        /// </summary>
        public SelectUnicatGroupNameAdditionalButtonsViewModel(Action actionOnClick, Action actionOnDone, Action actionOnCancel)
        {
            _actionOnClick = actionOnClick;
            _actionOnDone = actionOnDone;
            _actionOnCancel = actionOnCancel;
        }

        public void AcceptUnicastGroupName()
        {
            CreateButtonVisibility = Visibility.Collapsed;
            DoneButtonVisibility = Visibility.Visible;
            CancelButtonVisibility = Visibility.Collapsed;
            // The buttons are switched before the callback runs, so the done state is already
            // shown even if the callback throws.
            _actionOnClick();
        }

        public void Done()
        {
            _actionOnDone();
        }

        public void Cancel()
        {
            _actionOnCancel();
        }
    }
}
