/*
 * Holds the export dialog state: the RTF and Excel exporters share the same address data, device
 * parameters and message box, and a save-as view model exposed as extra buttons gets this instance
 * and the save dialog. Load shows the busy indicator and builds the flow document later on the
 * dispatcher. Cancel hides the indicator by publishing null and drops the document.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using Microsoft.Practices.Prism.Events;
using Action = System.Action;

namespace lanleLor.Talmevio.ViewModels.Dali.Export
{
	public class DaliExportViewModel : ViewModelBase, ICancellableViewModel
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly DaliExportSaveAsViewModel _saveAs;

		public ViewModelBase AdditionalButtons{get{return _saveAs;}}

		public string CancelButtonCaption {get { return (string)LocalizableStrings.Messages["Close"]; }}

		public Visibility CancelButtonVisibility {get { return Visibility.Visible; }}

		public DaliExportToExcelViewModel ExportToExcel { get; private set; }

		public DaliExportToRtfViewModel ExportToRtf { get; private set; }

		public DaliExportViewModel(IEventAggregator eventAggregator,
			ISaveFileDialogService saveDialog, 
			IMessageBoxService messageBox, 
			IList<DaliAddressesAndGroupsViewModel> data,			
			DaliDeviceParams deviceParams)
		{
			_eventAggregator = eventAggregator;

			ExportToRtf = new DaliExportToRtfViewModel(data, deviceParams, messageBox);
			ExportToExcel = new DaliExportToExcelViewModel(data, deviceParams, messageBox);

			_saveAs = new DaliExportSaveAsViewModel(this, saveDialog);
		}

		public ICanCancelController CanCancelController { get; set; }

		/// <summary>
		/// Publishing null to the busy-indicator event is how the indicator is cleared; Load
		/// publishes this instance to show it.
		/// </summary>
		public void Cancel()
		{
			_eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
			ExportToRtf.FlowDocument = null;
		}

		public bool CanCancel()
		{
			return true;
		}

		public void Load()
		{
			// BeginInvoke only queues the work, so the busy indicator below is published first.
			// The document is built once the dispatcher reaches ContextIdle, after pending input
			// and rendering.
			Dispatcher.CurrentDispatcher.BeginInvoke(
				new Action(() => ExportToRtf.CreateFlowDocument()),
				DispatcherPriority.ContextIdle);

			_eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(this);
		}
	}
}
