/*
 * The branding the program runs under: its mode, the tool's name and the texts and sources that go
 * with it. The splash screen and window icon stay on the program's Branding class: a member of a
 * WPF imaging type here would make every implementation unloadable where WPF is absent (tests).
 */
namespace lanleLor.Base.Interfaces
{
    public interface IBranding
    {
        BrandingMode CurrentBranding { get; }
        string ToolName { get; }
        bool IsChangelogVisible { get; }
        bool IsConnectionInterfaceSelectionVisible { get; }
        string DesktopIconSource { get; }
        string Copyright { get; }
        string UpdateSource { get; }
        string IpFirmwareUpdateSource { get; }
    }
}
