/*
 * Holds four error flags for a DALI channel and derives HasError, which is true when any of them
 * is set. Each setter raises a change notification for HasError only, and does so even when the
 * new value equals the old one.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels
{
    public class DaliChannelErrorsViewModel : ViewModelBase
    {
        private bool _hasLampFailures;
        private bool _hasSlaveConflict;
        private bool _hasOverlappingGroupsError;
        private bool _hasSlaveFailures;

        public bool HasLampFailures
        {
            get { return _hasLampFailures; }
            set
            {
                _hasLampFailures = value;
                // HasError has no field or setter of its own, so this notification is what makes
                // bound views re-read it.
                OnPropertyChanged(() => HasError);
            }
        }

        public bool HasSlaveFailures
        {
            get
            {
                return _hasSlaveFailures;
            }
            set
            {
                _hasSlaveFailures = value;
                OnPropertyChanged(() => HasError);
            }
        }

        public bool HasSlaveConflict
        {
            get { return _hasSlaveConflict; }
            set
            {
                _hasSlaveConflict = value;
                OnPropertyChanged(() => HasError);
            }
        }

        public bool HasOverlappingGroupsError
        {
            get { return _hasOverlappingGroupsError; }
            set
            {
                _hasOverlappingGroupsError = value;
                OnPropertyChanged(() => HasError);
            }
        }

        /// <summary>
        /// Example: with only HasSlaveConflict true, HasError is true; with all four flags false,
        /// it is false.
        /// </summary>
        public bool HasError { get { return HasLampFailures || HasSlaveFailures || HasOverlappingGroupsError || HasSlaveConflict; }}
    }
}
