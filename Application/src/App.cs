/*
 * Boots the tool as a single instance and builds the WPF application around one shared settings
 * store. Main turns away a second copy of the same executable, encrypts the settings section,
 * initializes the assembly loader and hands over to OnStart. OnStart shows the branded splash and
 * sizes the log. It then constructs App, whose constructor sets culture, render mode, styles and
 * theme and logs system details, and finally creates, configures and runs MainWindow. Unhandled
 * exceptions are only logged.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autofac;
using Microsoft.Windows.Controls;
using lanleLor.Base;
using lanleLor.Base.Localization;
using lanleLor.Base.Logger;
using lanleLor.Configuration;
using lanleLor.GUI.Utils;
using lanleLor.Application.lanleLorObjects;
using MessageBox = Microsoft.Windows.Controls.MessageBox;

namespace lanleLor.Application
{
    public class App : System.Windows.Application
    {
        #region Constants

        private const string PresentationLanguageKey = "Presentation language";

        #endregion

        #region Static variables

        public static long _applicationStartupTime;

        /// <summary>
        /// Created at type initialization and shared by Main, SetCulture, SetSkin, Branding and
        /// MainWindow.Configure, so all of them read and write the same values.
        /// </summary>
        private static readonly ISettingsManager SettingsManager = new SettingsManager();
        private static readonly Logger Logger = Logger.GetLogger();

        #endregion

        #region c-tor

        /// <summary>
        /// Runs before Main, so the launch location is logged even for a second instance that Main
        /// then turns away.
        /// </summary>
        static App()
        {
            Logger.LogInfo("Application has been started from: {0}", Assembly.GetAssembly(typeof(App)).CodeBase);
            Logger.LogInfo("AppDomain: {0}, Base Directory: {1}", AppDomain.CurrentDomain, AppDomain.CurrentDomain.BaseDirectory);
            var culture = Thread.CurrentThread.CurrentCulture;
            Logger.LogInfo("Currently culture is set to: {0}", culture.Name);
        }

        /// <summary>
        /// Order matters: the culture is set first so later steps run under it, and the render
        /// mode, theme and message-box style are all in place before OnStart builds MainWindow.
        /// </summary>
        public App()
        {
            SetCulture();
            LogHardwareAcceleration();

            LogOSVersion();

            LogVersion();

            SetSkin();

            DispatcherUnhandledException += AppDispatcherUnhandledException;

            SetMessageBoxStyle();
            SetTooltipVisibility();
        }

        #endregion

        #region Private methods

        private static void LogVersion()
        {
            Logger.LogInfo("Version {0}", "1.9.56.0");
            Logger.LogInfo("Assemblies were buit in {0} mode", IsAssemblyDebugBuild() ? "debug" : "release");
        }

        /// <summary>
        /// IsJITTrackingEnabled on DebuggableAttribute is true for debug builds; with no such
        /// attribute on the assembly the result stays false.
        /// </summary>
        private static bool IsAssemblyDebugBuild()
        {
            bool debug = false;
            foreach (object att in Assembly.GetAssembly(typeof(MainWindow)).GetCustomAttributes(false).Where(att => att.GetType() == Type.GetType("System.Diagnostics.DebuggableAttribute")))
            {
                debug = ((System.Diagnostics.DebuggableAttribute)att).IsJITTrackingEnabled;
            }
            return debug;
        }

        private static void LogHardwareAcceleration()
        {
            // The rendering tier lives in the high word, so shifting by 16 gives 0, 1 or 2, e.g.
            // 0x00020000 >> 16 = 2. Anything below full acceleration forces software rendering
            // process-wide, though MainWindow.OnSourceInitialized may later replace this choice
            // from settings.
            switch (RenderCapability.Tier >> 16)
            {
                case 1:
                    Logger.LogInfo("Partial video card hardware acceleration detected.");
                    RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                    break;
                case 2:
                    Logger.LogInfo("Full video card hardware acceleration detected.");
                    break;
                default:
                    Logger.LogInfo("No video card hardware acceleration detected!");
                    RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                    break;
            }
        }

        /// <summary>
        /// Adds the culture name to the allowed values only if it is absent, so repeated calls
        /// leave no duplicates.
        /// </summary>
        private void AddPossibleLanguageToSettings(string cultureName)
        {
            if (SettingsManager.GetPossibleValues(PresentationLanguageKey).Contains(cultureName))
                return;
            SettingsManager.AddPossibleValues(PresentationLanguageKey, cultureName);
        }

        /// <summary>
        /// Changes the default for every UIElement so tooltips are enabled and also show on
        /// disabled controls. OverrideMetadata throws if repeated for the same type, so this must
        /// run once per process.
        /// </summary>
        private void SetTooltipVisibility()
        {
            ToolTipService.ShowOnDisabledProperty.OverrideMetadata(typeof(UIElement), new FrameworkPropertyMetadata(true));
            ToolTipService.IsEnabledProperty.OverrideMetadata(typeof(UIElement), new FrameworkPropertyMetadata(true));
        }

        /// <summary>
        /// Implicit style keyed by the toolkit MessageBox type, so every such box gets localized
        /// button captions, which are read once here.
        /// </summary>
        private void SetMessageBoxStyle()
        {
            var style = new Style(typeof(MessageBox));
            style.Setters.Add(new Setter(MessageBox.OkButtonContentProperty, LocalizableStrings.Instance["MessageBoxOK"]));
            style.Setters.Add(new Setter(MessageBox.YesButtonContentProperty, LocalizableStrings.Instance["MessageBoxYes"]));
            style.Setters.Add(new Setter(MessageBox.NoButtonContentProperty, LocalizableStrings.Instance["MessageBoxNo"]));
            style.Setters.Add(new Setter(MessageBox.CancelButtonContentProperty, LocalizableStrings.Instance["MessageBoxCancel"]));
            Resources.Add(typeof(MessageBox), style);
        }

        #endregion



        #region Entry point

        /// <summary>
        /// Returns 0 if another instance is running, otherwise the exit code from Application.Run;
        /// the settings are encrypted before AssemblyLoader and OnStart use them.
        /// </summary>
        [STAThread]
        public static int Main(params string[] args)
        {
            if (PriorProcess() != null)
            {
                MessageBox.Show("Only one instance of the i-bus tool is allowed to run.", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return 0;
            }
            SettingsManager.EncryptConfigSection();

            AssemblyLoader.Init(SettingsManager);
            return OnStart();
        }

        /// <summary>
        /// After a half-second pause, returns another process with the same name and the same
        /// executable path, or null; a copy started from another folder is not counted.
        /// </summary>
        public static Process PriorProcess()
        {
            Thread.Sleep(500);
            Process currentProcess = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);

            foreach (Process process in processes)
            {
                if ((process.Id != currentProcess.Id) && (process.MainModule.FileName == currentProcess.MainModule.FileName))
                    return process;
            }
            return null;
        }

        /// <summary>
        /// The app-domain handler is attached first so later startup failures get logged, and the
        /// log capacity is set before App's constructor logs. App must exist before MainWindow
        /// because the window's constructor subscribes to Application.Current.Exit.
        /// </summary>
        private static int OnStart()
        {
            AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;
            _applicationStartupTime = DateTime.Now.Ticks;
            var branding = (Branding)Activator.CreateInstance(typeof(Branding), new object[] { SettingsManager });
            var splashScreen = branding.SplashScreen;
            if (splashScreen != null)
                splashScreen.Show(false, true);

            Logger.MaxCapacity = SettingsManager.GetValue<int>("Maximum log size");
            var app = new App();
            var window1 = new MainWindow(splashScreen, branding);
            window1.Configure(SettingsManager, branding);
            return app.Run(window1);
        }

        #endregion Entry point

        #region Private methods

        /// <summary>
        /// When the stored language is empty, it is seeded with the thread's culture if
        /// LocalizationConsts.SupportedLanguages lists it, otherwise with "en-US"; for example, an
        /// unlisted "xx-YY" stores "en-US". The chosen culture, with native national digits,
        /// becomes the culture and UI culture of the current thread, which is also the thread
        /// Dispatcher.CurrentDispatcher returns here.
        /// </summary>
        private static void SetCulture()
        {
            if (SettingsManager.GetValue<string>(PresentationLanguageKey) == String.Empty)
            {
                SettingsManager.SetValue(PresentationLanguageKey, LocalizationConsts.SupportedLanguages.Contains(Thread.CurrentThread.CurrentCulture.Name) ? Thread.CurrentThread.CurrentCulture.Name : "en-US");
            }

            var culture = new CultureInfo(SettingsManager.GetValue<string>(PresentationLanguageKey)) {NumberFormat = {DigitSubstitution = DigitShapes.NativeNational}};

            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            System.Windows.Threading.Dispatcher.CurrentDispatcher.Thread.CurrentCulture = culture;
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Thread.CurrentUICulture = culture;

            Logger.LogInfo("Changed culture to: {0}", culture.ToString());
        }

        /// <summary>
        /// Loads the shared style, image, template and panel dictionaries, then the theme named by
        /// the "Theme" setting. If that value is missing, is not a Theme member name, or Apply
        /// throws, the dark color dictionary is loaded instead.
        /// </summary>
        private static void SetSkin()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/GUI;component/Themes/Styles.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/GUI;component/Themes/Images.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/Application;component/View/DataTemplates.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/Application;component/View/Panels.xaml");

            try
            {
                string theme = SettingsManager.GetValue<string>("Theme");
                var theme1 = (Theme)Enum.Parse(typeof(Theme), theme);
                theme1.Apply();
            }
            catch
            {
                ResourceTools.AddResourceDictionary("pack://application:,,,/GUI;component/Themes/DravevioDarkThemeColors.xaml");
            }
        }

        #endregion

        #region Error handling

        /// <summary>
        /// Mirrors the Win32 OSVERSIONINFOEX layout, so field order and sizes must match;
        /// szCSDVersion is a fixed 128-character buffer, and with the default ANSI charset the call
        /// binds to GetVersionExA.
        /// </summary>
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr,SizeConst=128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [DllImport("kernel32.dll")]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

        private static void LogOSVersion()
        {
            OperatingSystem os = Environment.OSVersion;

            Logger.LogInfo("Major OS version: " + os.Version.Major);
            Logger.LogInfo("Minor OS version: " + os.Version.Minor);
            Logger.LogInfo("ServicePack: " + ServicePack());
        }

        /// <summary>
        /// GetVersionEx checks the size field to know which structure it received, so the field is
        /// set to the marshalled size first; if the call fails, the empty string is returned.
        /// </summary>
        private static string ServicePack()
        {
            string servicePack = string.Empty;
            var osVersionInfo = new OSVERSIONINFOEX();
            osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));

            if (GetVersionEx(ref osVersionInfo))
            {
                servicePack = osVersionInfo.szCSDVersion;
            }

            return servicePack;
        }

        /// <summary>
        /// Reached for exceptions that nothing caught on any thread; the process cannot be kept
        /// alive at this point, so the error is only logged.
        /// </summary>
        private static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            OnUnhandledException((Exception)e.ExceptionObject, "\n\nThis is a fatal error. Program will be closed");
        }

        private static void FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            try
            {
                MessageBox.Show(e.Exception.Message);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Unhandled exception");
            }
        }

        /// <summary>
        /// Marking the exception handled keeps the dispatcher and the application running after a
        /// UI-thread failure.
        /// </summary>
        private static void AppDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            OnUnhandledException(e.Exception);
        }

        private static void OnUnhandledException(Exception e, string additionalMessage = "")
        {
            Logger.LogError(e, "Unhandled exception");
        }

        #endregion
    }
}
