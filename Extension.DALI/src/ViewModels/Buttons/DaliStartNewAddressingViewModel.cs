/*
 * Starts a new DALI addressing run on one channel once the user confirms. The device call runs on
 * a background task, with the busy indicator raised for its duration. A continuation then reports
 * any failure and schedules the device's cyclic refresh of the channel's output data. Unloading
 * resets the ribbon busy indicator and the write-queue state.
 */
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;

namespace Extension.DALI.ViewModels.Buttons
{
	public class DaliStartNewAddressingViewModel : ViewModelBase
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly IMessageBoxService _messageBox;
		private readonly IDaliDevice _daliDevice;

		private bool _isSupported;

		private readonly byte _channel;

		public bool IsSupported
		{
			get { return _isSupported; } set
			{
				// The change notification is raised only when the value actually changes.
				if (_isSupported == value)
				{
					return;
				}
				_isSupported = value;
				OnPropertyChanged("IsSupported");
			}
		}

		public DaliStartNewAddressingViewModel(byte channel, IDaliDevice daliDevice,
			IEventAggregator eventAggregator, IMessageBoxService messageBox)
		{
			this._daliDevice = daliDevice;
			this._channel = channel;
			this._eventAggregator = eventAggregator;
			this._messageBox = messageBox;
			IsSupported = true;
		}

		public void Start()
		{
			var msg = LocalizableStrings.Messages["ThisOperationCanTakeUpTo5Minutes"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
			var caption = (string)LocalizableStrings.Messages["StartNewAddressing"];
			if (_messageBox.Show(msg, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
			{
				return;
			}
			// The task is created unstarted so that the continuation is attached before it runs.
			// The try/finally lowers the busy indicator even when StartNewAddressing throws.
			var taskStart = new Task(() =>
			{
				_eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
				try
				{
					_daliDevice.StartNewAddressing(_channel);
				}
				finally
				{
					_eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
				}
			});
			taskStart.ContinueWith(t =>
			{
				// A failure is shown using the innermost exception's message. The cyclic refresh
				// is scheduled whether or not addressing succeeded.
				if (t.IsFaulted)
				{
					_messageBox.ShowError(t.Exception.GetBaseException().Message, caption, true);
				}
				_daliDevice.ScheduleCyclicRefreshOfDaliOutputData(_channel);
			});
			taskStart.Start();
		}

		private void OnTimeout(string propertyName)
		{
			// Resets the ribbon busy indicator and the write-queue state before showing the
			// timeout error.
			CleanSubscriptions();
			var msg = LocalizableStrings.Messages["TimeoutOnStartNewAddressing"] + Environment.NewLine + LocalizableStrings.Messages["PleaseCheckDALICommunicationAndPowersSupply"];
			var caption = (string)LocalizableStrings.Messages["StartNewAddressing"];
			_messageBox.ShowError(msg, caption, true);
		}

		private void CleanSubscriptions()
		{
			_eventAggregator.GetEvent<BusyIndicatorWithRibbonNotBlockedEvent>().Publish(false);
			_eventAggregator.GetEvent<SwitchWaitForWriteQueueEvent>()
				.Publish(SwitchWaitForWriteQueueStates.InSync);
		}

		public override void Unload()
		{
			CleanSubscriptions();
		}
	}
}
