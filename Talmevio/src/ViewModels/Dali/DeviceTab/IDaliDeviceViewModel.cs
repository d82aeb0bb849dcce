namespace lanleLor.Talmevio.ViewModels.Dali.DeviceTab
{
    using Extension.DALI.Interfaces;

    /// <summary>
    /// Interface für DaliDeviceViewModel
    /// </summary>
    public interface IDaliDeviceViewModel : IStatusReceiver
    {
        /// <summary>
        /// Gets the device properties.
        /// </summary>
        DaliDevicePropertiesViewModel DeviceProperties { get; }

        /// <summary>
        /// Sets the conflict.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="hasConflict">if set to <c>true</c> [has conflict].</param>
        void SetConflicts(byte channel, bool hasConflict);

        /// <summary>
        /// Sets the dali fault.
        /// </summary>
        /// <param name="faultExists">if set to <c>true</c> [fault exists].</param>
        void SetDaliFault(bool faultExists);
    }
}
