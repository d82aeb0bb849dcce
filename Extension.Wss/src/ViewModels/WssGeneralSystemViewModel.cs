/*
 * Adds a time-synchronization status to the shared general system tab. Setting it always raises a
 * change notification, even when the value is the same.
 */
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.Wss.Model;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Wss.ViewModels
{
    public class WssGeneralSystemViewModel : GeneralSystemViewModelBase
    {
        public WssGeneralSystemViewModel(IWssDevice model)
            : base(model)
        {
        }

        private Status _timeSynchronizationStatus;
        public Status TimeSynchronizationStatus
        {
            get { return _timeSynchronizationStatus; }
            set { _timeSynchronizationStatus = value; OnPropertyChanged("TimeSynchronizationStatus"); }
        }
    }
}
