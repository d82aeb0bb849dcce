/*
 * Holds the counters and fault flags shown for one gateway output. Its setters are internal, so
 * only code in this assembly writes them. Each setter raises PropertyChanged on every assignment,
 * even when the value does not change. The display name is built from the output index.
 */
using System.Linq.Expressions;
using Extension.DALI.Localization;
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Dali.DeviceTab
{
	public class OutputInformationViewModel : ViewModelBase
	{
		private int _numberOfDaliDevices;
		private int _numberOfMonitoredDaliDevices;
		private bool _conflict;
		private int _numberOfLampFaults;
		private int _numberOfBallastFaults;
		private bool _daliFault;

		public string Name { get; set; }

		public int NumberOfDaliDevices
		{
			get { return _numberOfDaliDevices; }
			// Assigning an unchanged value still notifies the view, unlike the overview rows that
			// compare first.
			internal set
			{
				_numberOfDaliDevices = value;
				OnPropertyChanged(() => NumberOfDaliDevices);
			}
		}

		public int NumberOfMonitoredDaliDevices
		{
			get { return _numberOfMonitoredDaliDevices; }
			internal set
			{
				_numberOfMonitoredDaliDevices = value; 
				OnPropertyChanged(() => NumberOfMonitoredDaliDevices);
			}
		}
		
		public bool Conflict
		{
			get { return _conflict; }
			internal set
			{
				_conflict = value; 
				OnPropertyChanged(()=>Conflict);
			}
		}

		public int NumberOfLampFaults
		{
			get { return _numberOfLampFaults; }
			internal set
			{
				_numberOfLampFaults = value; 
				OnPropertyChanged(()=>NumberOfLampFaults);
			}
		}

		public int NumberOfBallastFaults
		{
			get { return _numberOfBallastFaults; }
			internal set
			{
				_numberOfBallastFaults = value; 
				OnPropertyChanged(()=>NumberOfBallastFaults);
			}
		}

		public bool DaliFault
		{
			get { return _daliFault; }
			internal set
			{
				_daliFault = value;
				OnPropertyChanged(()=>DaliFault);
			}
		}

		public OutputInformationViewModel(byte outputIndex)
		{
			// 65 is the character code of 'A', so output 0 is named "A" and output 1 "B", after
			// the localized "Output" word.
			Name = string.Format("{0} {1}", LocalizableStrings.Messages["Output"],
				(char) (65 + outputIndex));
		}
	}
}
