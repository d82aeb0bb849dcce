using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.Logger;
using lanleLor.Configuration;
using Image = System.Windows.Controls.Image;

namespace lanleLor.Application.lanleLorObjects
{
    public class Branding : IBranding
    {
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Null until CurrentBranding is first read; after that it holds the resolved brand, so the
        /// setting is read and logged only once.
        /// </summary>
        private BrandingMode? _currentBranding;

        public string ToolName { get; private set; }

        public bool IsChangelogVisible { get; private set; }

        public bool IsConnectionInterfaceSelectionVisible { get; private set; }

        public SplashScreen SplashScreen { get; private set; }

        public ImageSource MainWindowIcon { get; private set; }

        public string DesktopIconSource { get; private set; }

        public string Copyright { get; private set; }

        public string UpdateSource { get; private set; }

        public string IpFirmwareUpdateSource {get; private set; }

        /// <summary>
        /// ApplyBranding reads this several times. The ?? fills the cache on first access, and
        /// later reads return the same value without calling ResolveBranding again.
        /// </summary>
        public BrandingMode CurrentBranding => _currentBranding ?? (_currentBranding = ResolveBranding()).Value;

        public Branding(ISettingsManager settingsManager)
        {
            EarlyUriSchemeBindingFix();
            // Both flags start true, and only the brand cases below switch them off, so a brand
            // whose case doesn't touch them keeps them visible.
            IsChangelogVisible = true;
            IsConnectionInterfaceSelectionVisible = true;

            // Must be assigned before ApplyBranding, which reads every brand-specific value from
            // these settings.
            _settingsManager = settingsManager;
            ApplyBranding();
        }

        private BrandingMode ResolveBranding()
        {
            // The value must match an enum name exactly, case included, because the string switch
            // below compares ordinally.
            var brand = _settingsManager.GetValue<string>("Brand", true);
            Logger.GetLogger().LogDebug(null, $"Resolved branding to {brand}");

            switch (brand)
            {
                case "MELMENEX":
                    return BrandingMode.MELMENEX;
                case "Zalriza":
                    return BrandingMode.Zalriza;
                case "DRAVEVIO":
                    return BrandingMode.DRAVEVIO;
                case "Melveto":
                    return BrandingMode.Melveto;
                case "Quasario":
                    return BrandingMode.Quasario;
                // A missing or misspelled brand lands here, and so does null. The user sees the
                // localized message, while the log line stays fixed.
                default:
                    var missingBrandingValueMessage =
                        LocalizableStrings.Instance.GetString("BrandingMissingInConfigFileErrorMessage");
                    Logger.GetLogger().LogError("Configuration file corrupted! Aborting application start.");
                    throw new ConfigFileCorruptedException(missingBrandingValueMessage);
            }
        }

        private void ApplyBranding()
        {
            // This is the general update location. A brand keeps it only if its case below doesn't
            // replace it.
            UpdateSource = _settingsManager.GetValue<string>("Update source location");

            // The brand's enum name is appended to the resource path, so each brand needs a
            // matching ApplicationIcon resource in the GUI assembly.
            var iconImage = new Image
            {
                Source = new BitmapImage(
                    new Uri($"{@"pack://application:,,,/GUI;component/Branding/ApplicationIcon"}{CurrentBranding}.ico")),
            };
            MainWindowIcon = iconImage.Source;
            // The same text for every brand; no case below changes it.
            Copyright = "DRAVEVIO Copyright © 2025";

            // Each case sets the tool name, splash image and desktop icon for one brand. It also
            // reads that brand's own setting keys, which replace the general update source.
            switch (CurrentBranding)
            {
                case BrandingMode.DRAVEVIO:
                    ToolName = "i-bus® Tool";
                    SplashScreen = GetSplashScreen(@"Branding/SplashScreenDRAVEVIO.png");
                    DesktopIconSource = $@"Branding\DesktopIconDRAVEVIO.ico";
                    UpdateSource = _settingsManager.GetValue<string>("Update source location DRAVEVIO");
                    IpFirmwareUpdateSource = _settingsManager.GetValue<string>("FirmwareUpdateSourceLocationDRAVEVIO");
                    break;
                case BrandingMode.MELMENEX:
                    ToolName = "i-bus® Tool";
                    SplashScreen = GetSplashScreen(@"Branding/SplashScreenMELMENEX.png");
                    DesktopIconSource = $@"Branding\DesktopIconBelveRix.ico";
                    UpdateSource = _settingsManager.GetValue<string>("Update source location MELMENEX");
                    IpFirmwareUpdateSource = _settingsManager.GetValue<string>("FirmwareUpdateSourceLocationMELMENEX");
                    IsChangelogVisible = false;
                    break;
                case BrandingMode.Zalriza:
                    ToolName = "Zalriza IP Tool Software";
                    SplashScreen = GetSplashScreen(@"Branding/SplashScreenZalriza.png");
                    DesktopIconSource = $@"Branding\DesktopIconZalriza.ico";
                    UpdateSource = _settingsManager.GetValue<string>("Update source location Zalriza");
                    IpFirmwareUpdateSource = _settingsManager.GetValue<string>("FirmwareUpdateSourceLocationZalriza");
                    IsConnectionInterfaceSelectionVisible = false;
                    IsChangelogVisible = false;
                    break;
                case BrandingMode.Melveto:
                    ToolName = "Gateway Dali Configurator software";
                    SplashScreen = GetSplashScreen(@"Branding/SplashScreenMelveto.png");
                    DesktopIconSource = $@"Branding\DesktopIconMelveto.ico";
                    UpdateSource = _settingsManager.GetValue<string>("FirmwareUpdateSourceLocationMelveto");
                    IsConnectionInterfaceSelectionVisible = true;
                    IsChangelogVisible = false;
                    break;

                case BrandingMode.Quasario:
                    ToolName = "Quasario KNX Tool";
                    SplashScreen = GetSplashScreen(@"Branding/SplashScreenQuasario.png");
                    DesktopIconSource = $@"Branding\DesktopIconQuasario.ico";
                    UpdateSource = _settingsManager.GetValue<string>("Update source location Quasario");
                    IpFirmwareUpdateSource = _settingsManager.GetValue<string>("FirmwareUpdateSourceLocationQuasario");
                    IsConnectionInterfaceSelectionVisible = true;
                    break;
                default:
                    SplashScreen = GetSplashScreen(@"Branding/SplashScreenDRAVEVIO.png");
                    Copyright = "DRAVEVIO Copyright © 2025";
                    DesktopIconSource = @"Branding\DesktopIconOEM.ico";
                    break;
            }
        }

        /// <summary>
        /// Builds the splash screen from a resource in the GUI assembly, using the argument as the
        /// resource name. If there is no entry assembly, GetTestPath finds GUI.dll next to the
        /// Application assembly. Otherwise the relative "GUI.dll" is resolved against the current
        /// directory.
        /// </summary>
        private static SplashScreen GetSplashScreen(string splashScreenDravevio)
        {
            return new(Assembly.GetEntryAssembly() is null
                    ? GetTestPath() :
                Assembly.LoadFrom("GUI.dll"), 
                splashScreenDravevio);
        }    
        
        private static Assembly GetTestPath()
        {
            var codeBase = Assembly.Load("Application").CodeBase;
            var path = Path.GetDirectoryName(codeBase)!;

            return Assembly.LoadFrom(Path.Combine(path, "GUI.dll").Replace(@"file:\", string.Empty));
        }

        /*
         In many environments the base URI scheme "pack" is not yet known
         at assembly load time so any class/type referencing Uri-s
         with "/.../" will fail (this happens sporadically for some reason e.g.
         when using our custom InterfaceProvider class, which loads assemblies
         in another appdomain) even without us explicitly using "pack:" URI-s.
         Register and remove pack:// scheme explicitly early
         to fix this sporadic Parsing-related exception.
         */
        private static void EarlyUriSchemeBindingFix()
        {
            // Application.Current is read only for a side effect: touching the WPF Application
            // type runs its static setup, which registers the pack scheme. The discard marks the
            // value as deliberately unused.
            if (!UriParser.IsKnownScheme("pack"))
                _ = System.Windows.Application.Current;
        }
    }
}
