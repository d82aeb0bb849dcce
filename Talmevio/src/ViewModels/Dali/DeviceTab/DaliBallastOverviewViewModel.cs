/*
 * Holds one overview row per gateway output with its device total, monitored count and conflict
 * flag. The collection creates rows with zeros when constructed and updates them by channel index,
 * which must be below NumberOfOutputs. Each row raises PropertyChanged only when a value really
 * changes.
 */
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Dali.DeviceTab
{
	public class DaliBallastOverviewRowViewModel : ViewModelBase
	{
		private int _total;
		private int _monitored;
		private bool _conflict;

		public string Name { get; set; }

		public int Total
		{
			get { return _total; }
			set
			{
				if (_total == value)
                    return;
                _total = value;
				OnPropertyChanged(()=>Total);
			}
		}

		public int Monitored
		{
			get { return _monitored; }
			set
			{
				if (_monitored == value)
                    return;
                _monitored = value;
				OnPropertyChanged(()=>Monitored);
			}
		}

		public bool Conflict
		{
			get { return _conflict; }
			set
			{
				if (_conflict == value)
                    return;
                _conflict = value;
				OnPropertyChanged(()=>Conflict);
			}
		}

		public DaliBallastOverviewRowViewModel(int channel, int total, int monitored, bool conflict)
		{
			Name = string.Format("{0} {1}",
				LocalizableStrings.Messages["Output"], (char)(65 + channel));
			Total = total;
			Monitored = monitored;
			Conflict = conflict;
		}
	}

	public class DaliBallastOverviewViewModel : CollectionViewModelBase<DaliBallastOverviewRowViewModel>
	{
		public DaliBallastOverviewViewModel(DaliDeviceParams deviceParams)
		{
			Initialize(deviceParams);
		}

		private void Initialize(DaliDeviceParams deviceParams)
		{
			// Rows are added in channel order, so this[channel] in the setters below picks that
			// output's row.
			for (var i = 0; i < deviceParams.NumberOfOutputs; ++i)
			{
				Add(new DaliBallastOverviewRowViewModel(i, 0, 0, false));
			}
		}

		public void SetUsedAddressesCount(byte channel, int count)
		{
			this[channel].Total = count;
		}

		public void SetUsedMonitoredCount(byte channel, int count)
		{
			this[channel].Monitored = count;
		}
		
		public void SetConflicts(byte channel, bool hasConflict)
		{
			this[channel].Conflict = hasConflict;
		}
	}
}
