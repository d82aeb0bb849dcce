/*
 * Holds the device, the header text and a mutable header status that every overview row shares.
 */
using Extension.Elvotix.Devices;

namespace Extension.Elvotix.ViewModels.Overview
{
    public abstract class OverviewRowBase
    {

        public SasDevice Device { get; }
        public string Header { get; }
        public StatusText HeaderStatus { get; }

        protected OverviewRowBase(SasDevice device, string header)
        {
            Device = device;
            Header = header;
            HeaderStatus = new StatusText(lanleLor.Base.Status.Unknown, string.Empty);
        }

        /// <summary>
        /// Changes the existing StatusText in place, because HeaderStatus has no setter and keeps
        /// the same reference after construction.
        /// </summary>
        public void UpdateHeaderStatus(lanleLor.Base.Status status, string text)
        {
            HeaderStatus.Status = status;
            HeaderStatus.Text = text;
        }

    }
}
