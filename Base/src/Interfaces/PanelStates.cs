/*
 * The panels of the main window. Flags: a panel may be registered for several states.
 */
using System;

namespace lanleLor.Base.Interfaces
{
    /// <summary>
    /// [Flags] with a long base, so each panel owns one bit. States combine with | and are tested
    /// with &amp; or HasFlag.
    /// </summary>
    [Flags]
    public enum PanelStates : long
    {
        /// <summary>
        /// HasFlag(None) is true for every value, because its mask is zero, so test None with
        /// equality.
        /// </summary>
        None = 0,
        Loading = 1L << 0,
        WelcomeView = 1L << 1,
        FirstRunView = 1L << 2,
        TermsOfUse = 1L << 3,
        LicenseView = 1L << 4,
        MainMenu = 1L << 5,
        MainPageWithEmptyChannels = 1L << 6,
        OverviewView = 1L << 7,
        OptionView = 1L << 8,
        SettingsView = 1L << 9,
        Settings = 1L << 10,
        UpdateView = 1L << 11,
        UpdateAvailableView = 1L << 12,
        UpdateModeSelection = 1L << 13,
        Updates = 1L << 14,
        DeviceUpdate = 1L << 15,
        Firmwares = 1L << 16,
        Changelog = 1L << 17,
        MessageView = 1L << 18,
        InformationView = 1L << 19,
        Information = 1L << 20,
        WarningView = 1L << 21,
        Warning = 1L << 22,
        ConnectionErrorView = 1L << 23,
        ConnectionTypeSetup = 1L << 24,
        ConnectionSetup = 1L << 25,
        ConnectionSelectionDialog = 1L << 26,
        Communication = 1L << 27,
        CommunicationMedium = 1L << 28,
        FalconConnectionPanel = 1L << 29,
        FalconConnectionView = 1L << 30,
        /// <summary>
        /// This needs the long literal. In int, 1 &lt;&lt; 31 is negative, and 1 &lt;&lt; 32 wraps
        /// to 1 because the shift count is taken modulo 32.
        /// </summary>
        SimulatedConnectionView = 1L << 31,
        PhysicalDevicesBrowser = 1L << 32,
        /// <summary>
        /// Bit 33 is the highest one used. Bits up to 62 keep values positive, while 1L &lt;&lt; 63
        /// would set the sign bit.
        /// </summary>
        IpView = 1L << 33,
    }
}
