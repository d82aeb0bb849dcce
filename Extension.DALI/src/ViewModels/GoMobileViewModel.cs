/*
 * Runs a companion mobile server for one DALI output and bridges it to this desktop view. The user
 * picks a local network adapter, and the start command launches a separate server executable bound
 * to that adapter's address and a free port. It polls the server's health endpoint until it
 * answers, connects to the server as a SignalR client and shows a QR code of the URL. Calls
 * arriving over the hub go to the parent addresses-and-groups view model and the DALI device, so a
 * phone can list, switch, group and monitor ballasts. Cancel stops the hub connection and then the
 * server process, and it also runs when the application exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Dto.Dali;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Practices.Prism.Events;
using QRCoder;
using Extension.DALI.Communication;
using Extension.DALI.Devices;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Base.Network;
using lanleLor.Base.ViewModels;

namespace Extension.DALI.ViewModels
{
    /// <summary>
    /// Bindable state for the mobile-server dialog. Through ICancellableViewModel it offers a
    /// visible Close button, no additional buttons, and a Cancel that can always run.
    /// </summary>
    public class GoMobileViewModel : ViewModelBase, ICancellableViewModel
    {
        /// <summary>
        /// A new connection is built each time the server starts. Cancel stops it, disposes it and
        /// sets it back to null.
        /// </summary>
        private HubConnection _hubConnection;
        private readonly IDaliDevice _daliDevice;
        private readonly IEventAggregator _eventAggregator;
        private readonly AddressesAndGroupsViewModel _parent;
        /// <summary>
        /// Cancel sets this to true and the start command resets it to false. The start command
        /// reads it after hub setup so it won't show a QR code once Cancel has run. The
        /// ServerClosed hub call returns it to the server.
        /// </summary>
        private bool _isServerClosed = false;
        /// <summary>
        /// The server process launched by RunServer. It is null when launching threw, and the start
        /// command uses that to tell a failed launch from a running one.
        /// </summary>
        private Process _process;
        /// <summary>
        /// Set when the health check times out or hub setup fails. Cancel reads it once to
        /// re-enable the start button and show an error message, then clears it.
        /// </summary>
        private bool _unableToRunServer = false;

        private BitmapSource _qrCodeImage;
        private Visibility _qrCodeImageVisibility;
        private string _ipAddress;
        private string _connectedTo;
        private List<NetworkAdapter> _networkAdapters;
        /// <summary>
        /// The selected adapter's IPAddress forms the server URL. After a successful start, its
        /// Name is saved to the settings.
        /// </summary>
        private NetworkAdapter _selectedNetworkAdapters;
        private bool _isStartOfServerEnabled;
        private Visibility _isServerRunningVisiblity;
        private Visibility _isLoadingVisibility;
        public ICommand StartServer { get; }
        public ICanCancelController CanCancelController { get; set; }
        public ViewModelBase AdditionalButtons => null;
        /// <summary>
        /// The caption comes from the shared base localization table, not the extension's own
        /// LocalizableStrings.
        /// </summary>
        public string CancelButtonCaption => lanleLor.Base.Localization.LocalizableStrings.Instance["Close"].ToString();
        public Visibility CancelButtonVisibility => Visibility.Visible;

        /// <summary>
        /// All indicators start hidden and the start button starts disabled. The settings object is
        /// captured by the start command so it can save the chosen adapter after a successful
        /// start.
        /// </summary>
        public GoMobileViewModel(IDaliDevice daliDevice, IEventAggregator eventAggregator, AddressesAndGroupsViewModel parent, LightDeviceSettings lightDeviceSettings)
        {
            _daliDevice = daliDevice;
            _eventAggregator = eventAggregator;
            _parent = parent;
            ConnectedTo = String.Empty;
            QrCodeImageVisibility = Visibility.Collapsed;
            IsServerRunningVisiblity = Visibility.Collapsed;
            IsLoadingVisibility = Visibility.Collapsed;
            IsStartOfServerEnabled = false;
            _unableToRunServer = false;
            _isServerClosed = false;
            NetworkAdapters = NetworkUtilities.GetActiveIPAddresses();

            // With no active adapter, nothing is selected and the start button stays disabled.
            if (NetworkAdapters.Any())
            {
                string selectedMobileNetworkInterface = lightDeviceSettings.DaliSelectedGoMobileNetworkInterface;
                // Prefers the adapter whose Name matches the saved setting. If the saved name is
                // not in the list, such as an adapter that has since been removed, the first
                // active adapter is used.
                SelectedNetworkAdapters = NetworkAdapters.Any(x => x.Name == selectedMobileNetworkInterface)? NetworkAdapters.First(x => x.Name == selectedMobileNetworkInterface): NetworkAdapters.First();
                IsStartOfServerEnabled = true;
            }

            // Order matters: launch the server, wait for its health check, connect the hub, then
            // show the QR code. Each failure point stops the sequence before the later steps run.
            StartServer = new DelegateBasedCommand(async () =>
            {
                try
                {
                    _isServerClosed = false;
                    IsStartOfServerEnabled = false;
                    IsLoadingVisibility = Visibility.Visible;
                    int port = 5000;
                    // The free-port search starts at 5000. The result goes into both the server's
                    // argument and the URL the phone uses.
                    port = NetworkUtilities.NextFreePort(port);
                    string ipAddress = $"http://{SelectedNetworkAdapters.IPAddress}:{port}";

                    IpAddress = new Uri(ipAddress).ToString();
                    // The handler is removed before it is added, so repeated starts keep exactly
                    // one subscription. The first removal drops the one the constructor made, and
                    // a later start re-adds it after Cancel removed it.
                    Application.Current.Exit -= Application_Exit;
                    Application.Current.Exit += Application_Exit;
                    await RunServer(ipAddress);
                    // A null process means RunServer caught a launch error and already showed a
                    // message. Only the loading indicator and the start button need restoring
                    // here.
                    if (_process == null)
                    {
                        IsLoadingVisibility = Visibility.Collapsed;
                        IsStartOfServerEnabled = true;
                        return;
                    }
                    // Wait until before initializing the hub because we do not want "Connected" event to be triggered.
                    // We do not want it to be triggered because all data that is sent before the app is running hangs.
                    bool serverReady = await WaitForServerReadyAsync(ipAddress + "/health/check");

                    // A timed-out health check counts as a failed start. Cancel then kills the
                    // process and, because of the flag, shows the retry message.
                    if (!serverReady)
                    {
                        _unableToRunServer = true;
                        Cancel();
                        return;
                    }

                    // InitializeSignalR is async void and is not awaited, so control comes back
                    // here as soon as StartAsync first yields. A failure inside StartAsync is
                    // handled later by that method's own catch.
                    InitializeSignalR(ipAddress);
                    // This catches a Cancel that has already run, for example from an application
                    // exit or a synchronous failure while building the hub.
                    if (_isServerClosed)
                        return;
                    IsLoadingVisibility = Visibility.Collapsed;
                    GenerateQrCode(ipAddress);
                    // The adapter name is saved only after a successful start, so a failed adapter
                    // is not preselected next time.
                    lightDeviceSettings.DaliSelectedGoMobileNetworkInterface = SelectedNetworkAdapters.Name;
                    IsServerRunningVisiblity = Visibility.Visible;
                }
                catch (Exception e)
                {
                    // Any exception before or during startup, such as from the port search, URL
                    // parsing or the launch, lands here. The UI is reset so the user can press
                    // start again.
                    Log.LogError($"Unable to start server: {e.Message}");
                    IsStartOfServerEnabled = true;
                    IsServerRunningVisiblity = Visibility.Collapsed;
                    QrCodeImageVisibility = Visibility.Collapsed;
                    ConnectedTo = string.Empty;
                }
            });
            // Closing the application runs Cancel, so the server process is stopped rather than
            // left running.
            Application.Current.Exit += Application_Exit;
        }

        private static readonly Logger Log = Logger.GetLogger();

        /// <summary>
        /// Cancel removes this subscription itself, so exiting the application runs it once.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            Cancel();
        }

        public BitmapSource QrCodeImage
        {
            get { return _qrCodeImage; }
            set { _qrCodeImage = value; OnPropertyChanged("QrCodeImage"); }
        }

        public Visibility QrCodeImageVisibility
        {
            get {return _qrCodeImageVisibility;}
            set { _qrCodeImageVisibility = value; OnPropertyChanged("QrCodeImageVisibility"); }
        }

        public string IpAddress
        {
            get {return _ipAddress;}
            set { _ipAddress = value; OnPropertyChanged("IpAddress"); }
        }

        public string ConnectedTo
        {
            get { return _connectedTo; }
            set { _connectedTo = value; OnPropertyChanged("ConnectedTo"); }
        }

        public List<NetworkAdapter> NetworkAdapters
        {
            get { return _networkAdapters; }
            set { _networkAdapters = value; OnPropertyChanged("NetworkAdapters"); }
        }

        public NetworkAdapter SelectedNetworkAdapters
        {
            get { return _selectedNetworkAdapters; }
            set { _selectedNetworkAdapters = value; OnPropertyChanged("SelectedNetworkAdapters"); }
        }

        public bool IsStartOfServerEnabled
        {
            get { return _isStartOfServerEnabled; }
            set { _isStartOfServerEnabled = value; OnPropertyChanged("IsStartOfServerEnabled"); }
        }

        public Visibility IsServerRunningVisiblity
        {
            get { return _isServerRunningVisiblity; }
            set { _isServerRunningVisiblity = value; OnPropertyChanged("IsServerRunningVisiblity"); }
        }

        public Visibility IsLoadingVisibility
        {
            get { return _isLoadingVisibility; }
            set { _isLoadingVisibility = value; OnPropertyChanged("IsLoadingVisibility"); }
        }

        /// <summary>
        /// Every remote-call handler is registered before StartAsync, so each one is in place when
        /// the connection opens. On failure, the flag makes Cancel show the retry message after
        /// teardown.
        /// </summary>
        private async void InitializeSignalR(string ipAddress)
        {
            try
            {
                // The hub lives at /notifications. Automatic reconnect handles short drops, and
                // the 20-minute server timeout means the client treats the server as gone only
                // after 20 minutes with no messages.
                _hubConnection = new HubConnectionBuilder().WithUrl(ipAddress + "/notifications").WithAutomaticReconnect().WithServerTimeout(TimeSpan.FromMinutes(20)).Build();

                InitializeConnected();
                InitializeIsClosed();
                InitializeGetDevice();
                InitializeSearchBallast();
                InitializeSelectBallast();
                InitializeBallastSwitchOn();
                InitializeBallastSwitchOff();
                InitializeBroadcastTelegram();
                InitializeSwitchAddress();
                InitializeMonitorBallast();
                InitializeBallastGroups();
                InitializeSwitchGroups();
                InitializeDeleteBallastFromGroups();
                InitializeGetGroups();
                InitializeGetGroupBallasts();
                InitializeAddBallastToGroup();
                InitializeRemoveBallastFromGroup();
                InitializeIsBallastOn();
                InitializeSelectGroup();

                await _hubConnection.StartAsync();
            }
            catch (Exception e)
            {
                Log.LogError($"Unable to initialize SignalR: {e.Message}");
                IsServerRunningVisiblity = Visibility.Collapsed;
                _unableToRunServer = true;
                Cancel();
            }
        }

        /// <summary>
        /// Builds a snapshot of the output whose OutputIndex equals the parent's Channel. First
        /// throws if no output has that index. Each parent address becomes one ballast entry, in
        /// list order.
        /// </summary>
        private DaliDeviceDto GetDaliDeviceDto()
        {
            DaliOutput output = _daliDevice.Outputs.First(x => x.OutputIndex == _parent.Channel);
            DaliDeviceDto daliDeviceDto = new DaliDeviceDto()
            {
                DeviceName = _daliDevice.DeviceName,
                Output = new DaliOutputDto()
                {
                    OutputName = StringUtils.CreateOutputLabel(output.OutputIndex),
                }
            };

            foreach (DeviceAddressViewModel address in _parent.Addresses)
            {
                // The entry's fields are set as follows. BallastFound is true whenever LampStatus
                // is not Unknown. GroupName is the caption of the first group containing the id,
                // or null. AddressIsLocked copies IsMonitored. IsEmergencyLight is true only for
                // EmergencyInhibited. IsSingleBallast is true when the rendered slave mode is "S".
                DaliBallastDto daliBallastDto = new DaliBallastDto()
                {
                    Id = address.Id,
                    Name = address.Caption,
                    BallastFailure = address.HasFailure,
                    IsEmergencyLight = address.EmergencyConfiguration == EmergencyConfiguration.EmergencyInhibited,
                    BallastFound = address.LampStatus != LampStatus.Unknown,
                    IsInGroup = address.BelongsToAnyGroup,
                    GroupName = address.Manager.Groups.FirstOrDefault(x => x.Addresses.Contains(address.Id))?.Caption ?? null,
                    AddressIsLocked = address.IsMonitored,
                    IsSingleBallast = address.SlaveModeConfigurationRendered == "S"
                };
                daliDeviceDto.Output.DaliBallastDtos.Add(daliBallastDto);
            }

            return daliDeviceDto;
        }

        private void InitializeGetDevice()
        {
            // A handler that returns a value answers a server-side invocation, so the snapshot
            // goes back to the caller as the call's result.
            _hubConnection.On("GetDevice", () =>
            {
                return GetDaliDeviceDto();
            });
        }

        private void InitializeConnected()
        {
            // Called when a phone connects. The QR code is hidden and the shown address becomes
            // "-", so the URL is no longer offered once a phone is attached.
            _hubConnection.On<string, bool>("Connected", (ipAddress) =>
            {
                ConnectedTo = LocalizableStrings.GetText("ConnectedToMobileDevice") + " " + ipAddress;
                QrCodeImageVisibility = Visibility.Collapsed;
                IpAddress = "-";
                return true;
            });
        }

        private void InitializeSearchBallast()
        {
            // The lower and upper ballast bounds are turned into a byte mask. The mask is then
            // sent to the device for the parent's channel.
            _hubConnection.On<int, int, bool>("SearchBallast", (lower, upper) =>
            {
                BallastMaskEncoder encoder = new BallastMaskEncoder();
                byte[] mask = encoder.Encode(lower, upper);
                _daliDevice.SwitchOnOffBallasts(_parent.Channel, mask);
                return true;
            });
        }

        private void InitializeSelectBallast()
        {
            _hubConnection.On<byte, bool>("SelectBallast", (id) =>
            {
                // The id is used as a position in the parent's Addresses list, not looked up by
                // Id. An id outside the list throws inside the hub invocation.
                _parent.SelectAddressOnClick(_parent.Addresses[id]);
                return true;
            });
        }

        private void InitializeBallastSwitchOn()
        {
            // The method-name string must match, character for character, the name the server
            // invokes. Level 255 with Switch mode turns the single ballast fully on.
            _hubConnection.On<byte, bool>("BallastSwtichOn", (id) =>
            {
                _daliDevice.SetBrightness(_parent.Channel, id, GroupOrDevice.IsDevice, 255, SetLevelOrSwitchMode.Switch);
                return true;
            });
        }

        private void InitializeBallastSwitchOff()
        {
            // Same as the switch-on handler, but level 0 turns the ballast off.
            _hubConnection.On<byte, bool>("BallastSwtichOff", (id) =>
            {
                _daliDevice.SetBrightness(_parent.Channel, id, GroupOrDevice.IsDevice, 0, SetLevelOrSwitchMode.Switch);
                return true;
            });
        }

        private void InitializeBroadcastTelegram()
        {
            _hubConnection.On<byte, bool>("BroadcastTelegram", (onOrOff) =>
            {
                // The byte from the phone is passed through unchanged as the broadcast on/off
                // value.
                _daliDevice.SendBroadcastTelegram(_parent.Channel, onOrOff);
                return true;
            });
        }

        private void InitializeSwitchAddress()
        {
            // The lambda awaits the address swap, so the server gets true only after the device
            // call completes.
            _hubConnection.On<byte, byte, bool>("SwitchAddress", async (source, target) =>
            {
                await _daliDevice.SwitchAddress(_parent.Channel, source, target);
                return true;
            });
        }

        private void InitializeMonitorBallast()
        {
            // The phone sends a locked state, and monitoring is set to its negation. For example,
            // isLocked true turns monitoring off in both the view model and the device.
            _hubConnection.On<byte, bool, bool>("MonitorBallast", (id, isLocked) =>
            {
                _parent.Addresses[id].MonitoringDemand = !isLocked;
                _daliDevice.ToggleMonitoringForSingleBallast(_parent.Channel, id, !isLocked);
                return true;
            });
        }
       private void InitializeBallastGroups()
       {
           // Returns one entry per parent group. Each entry says whether the given ballast id is
           // in that group's Addresses.
           _hubConnection.On<byte, List<BallastGroupDto>>("GetBallastGroups", (id) =>
           {
               List<BallastGroupDto> ballastGroupDtos = new List<BallastGroupDto>();
               foreach (GroupViewModel group in _parent.Groups)
               {
                   ballastGroupDtos.Add(new BallastGroupDto()
                   {
                       Name = group.Caption,
                       Index = group.Id,
                       IsInGroup = group.Addresses.Contains(id)
                   });
               }
   
               return ballastGroupDtos;
           });
       }

       private void InitializeSwitchGroups()
       {
           // AddRemoveAddressToGroup is called once for each group now holding the ballast, then
           // for the target group only if the target was not among them. Example: for a ballast in
           // groups 2 and 5, target 5 gives calls for 2 and 5 only, and target 3 gives calls for
           // 2, 5 and then 3.
           _hubConnection.On<byte, byte, bool>("SwitchGroup", (ballastId, groupId) =>
           {
               DeviceAddressViewModel address = _parent.Addresses[ballastId];
               List<GroupViewModel> groups = _parent.GetGroupsContainingBallast(address);
               bool deselect = false;
               foreach (GroupViewModel group in groups)
               {
                   if (group.Id == groupId)
                   {
                       deselect = true;
                   }
                   _parent.AddRemoveAddressToGroup(address, group, showMessages: false);
               }

               if (!deselect)
               {
                   // First throws if no group has the requested id.
                   _parent.AddRemoveAddressToGroup(address, _parent.Groups.First(x=>x.Id == groupId), showMessages: false);
               }

               return true;
           });
       }

       private void InitializeDeleteBallastFromGroups()
       {
           // Calls AddRemoveAddressToGroup once for every group holding the ballast, with messages
           // suppressed because nobody is at the desktop dialog.
           _hubConnection.On<byte, bool>("DeleteBallastFromGroups", (ballastId) =>
           {
               DeviceAddressViewModel address = _parent.Addresses[ballastId];
               List<GroupViewModel> groups = _parent.GetGroupsContainingBallast(address);
               groups.ForEach(group =>
               {
                   _parent.AddRemoveAddressToGroup(address, group, showMessages: false);
               });
               return true;
           });
       }

       private void InitializeGetGroups()
       {
           // Lists all groups with their members. HasBallasts is false for an empty group. Each
           // member address is used as a position in the parent's Addresses list.
           _hubConnection.On<List<GroupDto>>("GetGroups", () =>
           {
               List<GroupDto> groups = new List<GroupDto>();

               foreach (GroupViewModel group in _parent.Groups)
               {
                   GroupDto g = new GroupDto()
                   {
                       Name = group.Caption,
                       Index = group.Id,
                       HasBallasts = group.Addresses.Any()
                   };

                   foreach (int address in group.Addresses)
                   {
                       DeviceAddressViewModel a = _parent.Addresses[address];
                       g.Ballasts.Add(new GroupBallastDto()
                       {
                           Index = a.Id,
                           Name = a.Caption
                       });
                   }
                   groups.Add(g);
               }

               return groups;
           });
       }

       private void InitializeGetGroupBallasts()
       {
           _hubConnection.On<int, List<GroupBallastDto>>("GetGroupBallasts", (groupId) =>
           {
               // The group id is a position in the parent's Groups list. The same list is indexed
               // by Id in AddBallastToGroup and GetBallastGroups.
               GroupViewModel group = _parent.Groups[groupId];
               List<GroupBallastDto> ballastDtos = new List<GroupBallastDto>();

               foreach (int address in group.Addresses)
               {
                   DeviceAddressViewModel a = _parent.Addresses[address];
                   ballastDtos.Add(new GroupBallastDto()
                   {
                       Index = a.Id,
                       Name = a.Caption
                   });
               }

               return ballastDtos;
           });
       }

       private void InitializeAddBallastToGroup()
       {
           _hubConnection.On<int, int, bool>("AddBallastToGroup", (ballastId, groupId) =>
           {
               // This handler looks up the ballast and group by Id with First, which throws if
               // either is absent. It calls AddRemoveAddressToGroup without checking current
               // membership.
               _parent.AddRemoveAddressToGroup(_parent.Addresses.First(x => x.Id == ballastId), _parent.Groups.First(x => x.Id == groupId), showMessages: false);
               return true;
           });
       }

       private void InitializeRemoveBallastFromGroup()
       {
           _hubConnection.On<int, int, bool>("RemoveBallastFromGroup", (ballastId, groupId) =>
           {
               DeviceAddressViewModel address = _parent.Addresses[ballastId];
               // If the ballast is not in the named group, it returns true without calling
               // AddRemoveAddressToGroup.
               GroupViewModel group = _parent.GetGroupsContainingBallast(address).FirstOrDefault(x=>x.Id == groupId);
               if (group == null)
                   return true;
               _parent.AddRemoveAddressToGroup(address, group, showMessages: false);
               return true;
           });
       }

       private void InitializeIsBallastOn()
       {
           _hubConnection.On<int, bool>("IsBallastOn", (ballastId) =>
           {
               // Only SwitchedOn counts as on. Every other status, including unknown, returns
               // false.
               return _parent.Addresses[ballastId].OnOffStatus == OnOffStatus.SwitchedOn;
           });
       }

       private void InitializeSelectGroup()
       {
           _hubConnection.On<byte, bool>("SelectGroup", (id) =>
           {
               // The group is chosen by its position in the Groups list.
               _parent.SelectGroupOnClick(_parent.Groups[id]);
               return true;
           });
       }

       private void InitializeIsClosed()
        {
            // The server calls this to ask whether the desktop side has closed. Each call while
            // still open publishes ResetDisconnectTimerEvent with true. After Cancel, the calls
            // return true and publish nothing.
            _hubConnection.On<bool>("ServerClosed", () =>
            {
                bool isClosed = _isServerClosed;
                if (!isClosed)
                {
                    _eventAggregator.GetEvent<ResetDisconnectTimerEvent>().Publish(true);
                }

                return isClosed;
            });
        }

        /// <summary>
        /// Encodes the URL at error-correction level Q with 20 pixels per module. The GDI bitmap is
        /// converted into a WPF BitmapSource through an HBITMAP handle.
        /// </summary>
        private void GenerateQrCode(string ipAddress)
        {
            using (System.Drawing.Bitmap image = new QRCode(new QRCodeGenerator().CreateQrCode(ipAddress, QRCodeGenerator.ECCLevel.Q)).GetGraphic(20))
            {
                IntPtr hBitmap = image.GetHbitmap();
                try
                {
                    QrCodeImage = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    // GetHbitmap creates a GDI object that the bitmap conversion does not free.
                    // Deleting it in finally releases it even if the conversion throws.
                    DeleteObject(hBitmap);
                }
            }
            // Showing the code clears any earlier "connected to" text.
            QrCodeImageVisibility = Visibility.Visible;
            ConnectedTo = string.Empty;
        }

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The UI culture is read on the calling thread before Task.Run and passed to the server as
        /// its second argument.
        /// </summary>
        public async Task RunServer(string ipAddress)
        {
            try
            {
                string culture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                await Task.Run(() =>
                {
                    // Any process already running under the server's name is killed and awaited
                    // first, with a 1-second pause after each. A failure for one process is logged
                    // and the loop moves on.
                    Process[] existing = Process.GetProcessesByName("Dali.Mobile");
                    foreach (var process in existing)
                    {
                        try
                        {
                            process.Kill();
                            process.WaitForExit();
                            Task.Delay(1000).Wait();
                        }
                        catch (Exception e)
                        {
                            Log.LogError($"Server existed, stopping server before starting again: {e.Message}");
                        }
                    }
                    // The executable sits in the Mobile folder under the application's base
                    // directory. Its arguments are the URL and the culture, separated by a space.
                    // Output redirection requires UseShellExecute to be false.
                    _process = new Process()
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            FileName = AppDomain.CurrentDomain.BaseDirectory + @"\Mobile\Dali.Mobile.exe",
                            Arguments = ipAddress + " " + culture,
                            RedirectStandardOutput = true,
                            UseShellExecute = false,
                            CreateNoWindow = true
                        }
                    };

                    _process.Start();
                    // Starts reading the redirected output asynchronously.
                    _process.BeginOutputReadLine();
                });
            }
            catch (Exception e)
            {
                // A null _process tells the start command that the launch failed. A message box is
                // shown.
                Log.LogError($"Unable to run server: {e.Message}");
                _process = null;
                MessageBox.Show($"Unable to run server");
            }
        }

        /// <summary>
        /// Polls every 500 ms until a success status arrives or the 60-second window passes. Both
        /// connection errors and non-success statuses count as not ready yet. A single request can
        /// wait up to the default 100-second HttpClient timeout, so a hung request can stretch the
        /// total wait.
        /// </summary>
        private async Task<bool> WaitForServerReadyAsync(string url, int timeoutSeconds = 60)
        {
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                var timeout = TimeSpan.FromSeconds(timeoutSeconds);
                var startTime = DateTime.Now;

                while (DateTime.Now - startTime < timeout)
                {
                    try
                    {
                        var response = await httpClient.GetAsync(url);
                        if (response.IsSuccessStatusCode)
                            return true;
                    }
                    catch
                    {
                        // server still starting, ignore
                    }

                    await Task.Delay(500); // check every 0.5s
                }
            }

            return false; // timeout
        }

        /// <summary>
        /// Runs in a fixed order: a 3-second grace period, stopping and disposing the hub
        /// connection, stopping the process, then a 1-second pause. Only after that does the UI
        /// return to idle. It is async void, so callers continue before the teardown ends.
        /// </summary>
        public async void Cancel()
        {
            // Removing the exit handler first keeps an application exit during teardown from
            // running Cancel a second time.
            Application.Current.Exit -= Application_Exit;
            IsLoadingVisibility = Visibility.Visible;
            QrCodeImageVisibility = Visibility.Collapsed;
            ConnectedTo = string.Empty;
            // This is set before the grace delay, so the server's ServerClosed calls already get
            // true during those 3 seconds.
            _isServerClosed = true;

            await Task.Run(async () =>
            {
                // Give time for the people on the web to stop
                await Task.Delay(3000);
                if (_hubConnection != null)
                {
                    // ensure that we stop before closing the server
                    try
                    {
                        await _hubConnection.StopAsync();
                        await _hubConnection.DisposeAsync();
                        _hubConnection = null;
                    }
                    catch (Exception e)
                    {
                        Log.LogError("An error occurred while stopping and cleaning up the connection: " + e.Message);
                    }
                }

                try
                {
                    // A process with a main window is asked to close and killed if it is still
                    // running after 2 seconds. Without a window, it is killed right away and
                    // awaited.
                    if (_process != null && !_process.HasExited)
                    {
                        if (_process?.MainWindowHandle != IntPtr.Zero)
                        {
                            _process?.CloseMainWindow();
                            if (!_process.WaitForExit(2000))
                                _process?.Kill();
                        }
                        else
                        {
                            _process?.Kill();
                            _process?.WaitForExit();
                        }
                        // Releases the Process object's resources once the process has ended.
                        _process?.Dispose();
                    }
                }
                catch (Exception e)
                {
                    Log.LogError("An error occurred while stopping and closing process of server: " + e.Message);
                }

                await Task.Delay(1000);
            });

            IsLoadingVisibility = Visibility.Collapsed;

            // The flag is cleared as it is read, so the retry message appears once per failure.
            if (_unableToRunServer)
            {
                _unableToRunServer = false;
                IsStartOfServerEnabled = true;
                MessageBox.Show("Unable to run the server. Please try again");
            }

            // Publishes with a null payload once teardown has finished.
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }

        /// <summary>
        /// Cancellation is never refused, so the Close button always runs Cancel.
        /// </summary>
        public bool CanCancel()
        {
            return true;
        }
    }
}
