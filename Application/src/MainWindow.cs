/*
 * Hosts the help browser and log panel and ties the window's lifetime to the device connection and
 * the saved layout. The constructor only wires events; Configure must run before the window is
 * shown. It builds the service container that every later handler resolves from, loads extensions,
 * sets the view model and restores the saved geometry. Help navigation follows the help view
 * model's HelpSource, closing asks for confirmation, and application exit closes the connection
 * and stores layout and zoom.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Autofac;
using Microsoft.Practices.Prism.Events;
using Microsoft.Windows.Controls;
using lanleLor.Configuration;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Utils;
using MenuItem = System.Windows.Controls.MenuItem;
using WindowState = System.Windows.WindowState;
using lanleLor.Base.Logger;
using lanleLor.Update;
using lanleLor.Base.ViewModels;
using lanleLor.Log;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using mshtml;
using lanleLor.Application.ViewModels;
using System.Windows.Navigation;
using lanleLor.Application.Converters;
using System.Reflection;
using lanleLor.Extensibility;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBox = Microsoft.Windows.Controls.MessageBox;

namespace lanleLor.Application
{
    public partial class MainWindow
    {
        #region Private fields

        /// <summary>
        /// Taken from ServiceLocator.Context in Configure and null before it.
        /// </summary>
        private Autofac.IContainer _container;
        private readonly SplashScreen _splashScreen;
        private IEventAggregator _eventAggregator;
        private HelpViewModel _helpViewModel;

        #endregion

        public MainWindow(SplashScreen splashScreen, IBranding branding)
        {
            try
            {
                Title = branding.ToolName + " " + "1.9.56.0";
                Icon = ((lanleLorObjects.Branding)branding).MainWindowIcon;
                _splashScreen = splashScreen;
                ContentRendered += MainWindowContentRendered;
                Closing += MainWindowClosing;
                Loaded += MainWindowLoaded;
                System.Windows.Application.Current.Exit += AppExit;

                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// DataContext is set before InitializeComponent so bindings meet the view model at once;
        /// the layout restore and the _helpViewer subscription come after it because XAML-named
        /// fields are null until then.
        /// </summary>
        internal void Configure(ISettingsManager settingsManager, IBranding branding)
        {
            try
            {
                ServiceLocator.Configure(settingsManager, branding);
            }
            catch (Exception)
            {
                throw;
            }
                
            _container = ServiceLocator.Context;

            LoadExtensions();
            var installationUtils = _container.Resolve<UpdateUtils>();
            installationUtils.UpdateFilesOnNewVersion();

            DataContext = _container.Resolve<MainWindowViewModel>();
            _helpViewModel = _container.Resolve<HelpViewModel>();
            _helpViewModel.PropertyChanged += HelpViewModelPropertyChanged;

            InitializeComponent();

            RestoreParameters();

            _helpViewer.LoadCompleted += HelpViewerLoadCompleted;

            _eventAggregator = _container.Resolve<IEventAggregator>();
        }

        private void LoadExtensions()
        {
            var extensionsManager = _container.Resolve<ExtensionsManager>();
            extensionsManager.LoadExtensions();
        }

        /// <summary>
        /// Runs when the window handle is created, after Configure. A stored "Use hardware
        /// acceleration" value selects default or software-only rendering, replacing App's
        /// tier-based choice, and an unparsable value counts as false. If the key is absent, it is
        /// added with default "true" and the current mode stays.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            ISettingsManager settingsManager = _container.Resolve<ISettingsManager>();
            if (settingsManager.GetKeys().Contains("Use hardware acceleration"))
            {
                bool useHardwareAcceleration;
                bool.TryParse(settingsManager["Use hardware acceleration"], out useHardwareAcceleration);
                RenderOptions.ProcessRenderMode = useHardwareAcceleration ? System.Windows.Interop.RenderMode.Default : System.Windows.Interop.RenderMode.SoftwareOnly;
            }
            else
            {
                settingsManager.AddSetting("Use hardware acceleration", "true", "true", "bool");
            }

            base.OnSourceInitialized(e);
        }

        private void MainWindowLoaded(object sender, RoutedEventArgs e)
        {
            Logger.GetLogger();
        }

        /// <summary>
        /// Sets the loaded page's charset to UTF-8 and refreshes so the help text is shown in that
        /// encoding.
        /// </summary>
        private static void HelpViewerLoadCompleted(object sender, NavigationEventArgs e)
        {
            var webBrowser = sender as WebBrowser;
            if (webBrowser == null)
                return;

            ((IHTMLDocument2)webBrowser.Document).charset = "utf-8";
            webBrowser.Refresh();
            webBrowser.InvalidateVisual();
        }

        /// <summary>
        /// Only HelpSource changes navigate, and a null source is ignored; navigation is queued on
        /// the dispatcher, so it runs on the UI thread after this handler returns.
        /// </summary>
        private void HelpViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HelpSource")
            {
                var helpURI = _helpViewModel.HelpSource;
                try
                {
                    if (helpURI != null)
                    {
                        DispatcherUtil.BeginInvoke(() => _helpViewer.Source = helpURI, System.Windows.Threading.DispatcherPriority.Normal);
                    }
                }
                catch (Exception ex)
                {
                    Logger.GetLogger().LogError(ex, "Failed to navigate to help using source: {0}", helpURI);
                }
            }
        }

        /// <summary>
        /// The default button is No, and answering No cancels the close.
        /// </summary>
        private static void MainWindowClosing(object sender, CancelEventArgs e)
        {
            var result = MessageBox.Show(
                LocalizableStrings.Instance.ExitMessage, 
                string.Empty, 
                MessageBoxButton.YesNo, 
                MessageBoxImage.Question, 
                MessageBoxResult.No);

            if (result == MessageBoxResult.No) e.Cancel = true;
        }

        /// <summary>
        /// Exit code 2 skips disconnecting and saving and is reported as 1; any other code closes
        /// the device connection, then saves the layout and zoom.
        /// </summary>
        private void AppExit(object sender, ExitEventArgs e)
        {
            if (e.ApplicationExitCode != 2)
            {
                DisconnectFromDevice();
                SaveParameters();
            }
            else
            {
                e.ApplicationExitCode = 1;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        private void MainWindowContentRendered(object sender, EventArgs e)
        {
            // Closes the splash without fading once the window first renders; a null splash is
            // skipped.
            _splashScreen?.Close(TimeSpan.FromMilliseconds(0));
        }

        /// <summary>
        /// Convert.ToInt32 rounds halves to even: a Left of 100.5 is stored as 100 and 101.5 as
        /// 102. Zoom is read from the view model, so DataContext must still be a
        /// MainWindowViewModel.
        /// </summary>
        private void SaveParameters()
        {
            var settingsManager = _container.Resolve<ISettingsManager>();

            settingsManager.SetValue("WindowState", WindowState.ToString());
            settingsManager.SetValue("WindowTop", Convert.ToInt32(Top));
            settingsManager.SetValue("WindowLeft", Convert.ToInt32(Left));
            settingsManager.SetValue("WindowWidth", Convert.ToInt32(Width));
            settingsManager.SetValue("WindowHeight", Convert.ToInt32(Height));
            settingsManager.SetValue("Zoom", ((MainWindowViewModel)DataContext).ZoomViewModel.Zoom);
        }

        private void DisconnectFromDevice()
        {
            var connectionController = _container.Resolve<IConnectionController>();
            connectionController.CloseConnection();
        }

        /// <summary>
        /// The state is applied only when the text parses case-sensitively as a WindowState name:
        /// "Maximized" applies, while "maximized" is ignored.
        /// </summary>
        private void RestoreParameters()
        {
            var settingsManager = _container.Resolve<ISettingsManager>();

            string windowState = settingsManager.GetValue<string>("WindowState");
            WindowState windowState1;
            if (Enum.TryParse(windowState, false, out windowState1))
                WindowState = windowState1;

            Top = settingsManager.GetValue<int>("WindowTop");
            Left = settingsManager.GetValue<int>("WindowLeft");
            Width = settingsManager.GetValue<int>("WindowWidth");
            Height = settingsManager.GetValue<int>("WindowHeight");
        }

        /// <summary>
        /// The expanded log row starts at 250 px and may grow to 500.
        /// </summary>
        private void ExpanderPanelExpanded(object sender, RoutedEventArgs e)
        {
            _logViewRow.Height = new GridLength(250);
            _logViewRow.MaxHeight = 500;
        }

        /// <summary>
        /// MaxHeight wins over Height in WPF layout, so the collapsed row is 28 px high, not 30.
        /// </summary>
        private void ExpanderPanelCollapsed(object sender, RoutedEventArgs e)
        {
            _logViewRow.Height = new GridLength(30);
            _logViewRow.MaxHeight = 28;
        }
        
        /// <summary>
        /// Relies on _eventAggregator, which Configure resolves as its last step.
        /// </summary>
        private void StoryboardCompleted(object sender, EventArgs e)
        {
            _eventAggregator.GetEvent<ConfigurationNotificationCompleted>().Publish(true);
        }
    }
}
