/*
 * Base view model for a device overview page: it holds the device and an observable row
 * collection, and gives subclasses a symbol for each output's operating mode.
 */
using System.Collections.ObjectModel;
using Extension.Elvotix.Devices;
using lanleLor.Base.ViewModels;
using Status = lanleLor.Base.Status;

namespace Extension.Elvotix.ViewModels.Overview
{
    public class OverviewViewModelBase : ViewModelBase
    {
        protected SasDevice Device { get; }
        private ObservableCollection<OverviewRowBase> _rows;
        public ObservableCollection<OverviewRowBase> Rows
        {
            get { return _rows; }
            // Replacing the whole collection raises a property change, while adding or removing
            // items is reported by the collection itself.
            set
            {
                _rows = value;
                OnPropertyChanged();
            }
        }

        protected string Unavailable = "-";

        public OverviewViewModelBase(SasDevice device)
        {
            Device = device;
        }

        protected string GetOperatingMode(int output)
        {
            // The int is cast to byte, unchecked by default, so 256 would query output 0.
            var operatingMode = Device.GetOutputConfiguration((byte)output);
            if (operatingMode == Model.OutputConfiguration.Shutter)
                return "☰⇅";
            if (operatingMode == Model.OutputConfiguration.Switching)
                return "⌥";

            // Any other configuration yields no symbol.
            return string.Empty;
        }

        public virtual void AddRows()
        {
        }

        public virtual void RemoveRows()
        {
        }
    }
}
