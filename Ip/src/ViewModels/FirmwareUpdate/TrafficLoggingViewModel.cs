/*
 * Exposes traffic logging options to the firmware update view and forwards the user's choices to
 * the logger taken from the provider at construction. The whole section is visible only when the
 * provider reports a logger, and the capture options appear only while logging is enabled. Turning
 * logging on fills the device list the first time, and choosing a device passes its underlying
 * capture device to the logger.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Utils;
using PcapDotNet.Core;

namespace lanleLor.Ip.ViewModels.FirmwareUpdate
{
	public class TrafficLoggingViewModel : ViewModelBase
	{
		private bool _enableLogging;
		private CapturingDeviceViewModel _selectedCapturingDeviceViewModel;
		private IEnumerable<CapturingDeviceViewModel> _capturingDevices;
		private Visibility _enabledCaptureOptionsVisibility = Visibility.Collapsed;
		public bool EnableLogging
		{
			get { return _enableLogging; }
			set
			{
				_enableLogging = value;
				// Without a logger, the value is only stored: nothing is forwarded, the options
				// stay hidden and no change notification is raised.
				if(TrafficLogger != null)
				{
					TrafficLogger.EnableLogging = value;

					// Built once, on the first change while a logger exists; later toggles keep
					// the same list.
					if(CapturingDevices == null)
					{
						CapturingDevices = TrafficLogger.CapturingDevices.Select(cd => new CapturingDeviceViewModel(cd));
					}

					EnabledCaptureOptionsVisibility = value ? Visibility.Visible : Visibility.Collapsed;
					OnPropertyChanged(nameof(EnableLogging));
				}
			}
		}

		public IEnumerable<CapturingDeviceViewModel> CapturingDevices
		{
			get { return _capturingDevices; }
			private set
			{
				_capturingDevices = value;
				OnPropertyChanged(nameof(CapturingDevices));
			}
		}

		public Visibility EnabledCaptureOptionsVisibility
		{
			get { return _enabledCaptureOptionsVisibility; }
			private set
			{
				_enabledCaptureOptionsVisibility = value;
				OnPropertyChanged(nameof(EnabledCaptureOptionsVisibility));
			}
		}

		public CapturingDeviceViewModel SelectedCapturingDevice
		{
			get { return _selectedCapturingDeviceViewModel; }
			set
			{
				_selectedCapturingDeviceViewModel = value;
				// Clearing the selection passes null to the logger.
				TrafficLogger.SelectedCapturingDevice = value?.CapturingDevice;
				OnPropertyChanged(nameof(SelectedCapturingDevice));
			}
		}

		public ITrafficLogger TrafficLogger { get; private set; }

		public TrafficLoggingViewModel(ITrafficLoggerProvider trafficLoggerProvider)
		{
			if(trafficLoggerProvider.IsTrafficLoggingAvailable)
			{
				Visibility = Visibility.Visible;
				TrafficLogger = trafficLoggerProvider.GetTrafficLogger();

			}
			else
			{
				Visibility = Visibility.Collapsed;
			}
		}
	}
}
