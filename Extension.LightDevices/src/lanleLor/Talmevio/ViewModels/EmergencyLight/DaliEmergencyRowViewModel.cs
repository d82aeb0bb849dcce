/*
 * Represents one emergency light ballast as a table row: a one-based name and ballast label, the
 * emergency level, the auto-test text, and the test status and test result view models for the
 * same device id. ChangeId keeps the id, labels and child view models in step. Every change to
 * Level is sent straight to the device through DaliCommandsManager. Rows sort by id through
 * CompareTo.
 */
using System;
using System.Linq.Expressions;
using Extension.DALI.Localization;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using Microsoft.Practices.Prism.Events;
using System.Globalization;




namespace lanleLor.Talmevio.ViewModels.EmergencyLight
{
	public class DaliEmergencyRowViewModel : ViewModelBase, IComparable<DaliEmergencyRowViewModel>
	{
		private readonly DaliCommandsManager _commandsManager;
		private string _name;
		private string _ballast;
		private int _level;
		private string _autoTest;
		private bool _isConfigurationMode;
		private int _id;

		public DaliEmergencyTestStatusViewModel TestStatus { get; }
		public DaliEmergencyTestResultViewModel TestResult { get; }

		/// <summary>
		/// A plain auto-property that raises no change notification.
		/// </summary>
		public bool AnyTestActive { get; set; }

		public bool IsConfigurationMode
		{
			get { return _isConfigurationMode; }
			set
			{
				if (_isConfigurationMode == value) return;
				_isConfigurationMode = value;
				OnPropertyChanged(() => IsConfigurationMode);
				// Forwarded so the test status view model follows the row's configuration mode.
				TestStatus.IsConfigurationMode = value;
			}
		}

		public string AutoTest
		{
			get { return _autoTest; }
			set
			{
				if (_autoTest == value) return;
				_autoTest = value;
				OnPropertyChanged(() => AutoTest);
			}
		}

		public string LevelWithPercents { get; private set; }
		public int Level
		{
			get { return _level; }
			set
			{
				// A repeated value returns early and sends nothing. Any other assignment,
				// including one made while loading values, formats the label, notifies, and writes
				// the level for this Id to the device.
				if (_level == value) return;
				_level = value;
				LevelWithPercents = FormatWithPercents(value);
				OnPropertyChanged(() => Level);
				OnPropertyChanged(() => LevelWithPercents);
				_commandsManager.SetEmergencyLevel((byte)_level, (byte)Id);
			}
		}

		public string Ballast
		{
			get { return _ballast; }
			set
			{
				if (_ballast == value) return;
				_ballast = value;
				OnPropertyChanged(() => Ballast);
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name == value) return;
				_name = value;
				OnPropertyChanged(() => Name);
			}
		}

		public int Id
		{
			get { return _id; }
			private set
			{
				_id = value;
				OnPropertyChanged(() => Id);
			}
		}

		public DaliEmergencyRowViewModel(
			int id, 
			IMessageBoxService messageBox,
			IEventAggregator eventAggregator, 
			DaliCommandsManager commandsManager)
		{
			_commandsManager = commandsManager;
			TestResult = new DaliEmergencyTestResultViewModel(eventAggregator, commandsManager);
			TestStatus = new DaliEmergencyTestStatusViewModel(messageBox,commandsManager);
			ChangeId(id);
		}

		/// <summary>
		/// Id is zero-based while the labels are one-based: id 0 gives Name "1" and Ballast as the
		/// localized "Ballast" text followed by " 1". The same id is passed to both child view
		/// models as a byte.
		/// </summary>
		public void ChangeId(int id)
		{
			Id = id;
			Name = (Id + 1).ToString(CultureInfo.InvariantCulture);
			Ballast = $"{LocalizableStrings.Messages["Ballast"]} {Id + 1}";
			TestResult.Id = (byte)id;
			TestStatus.Id = (byte) id;
		}

		/// <summary>
		/// The value times 0.3937007874015748 is rounded to a whole percentage, so 254 gives "254
		/// (100%)" and 127 gives "127 (50%)".
		/// </summary>
		private static string FormatWithPercents(int value)
		{
			return $"{value} ({(int)Math.Round(0.3937007874015748 * value)}%)";
		}

		public void ShowEmergencyTestResult()
		{
			TestResult.Load();
		}

		/// <summary>
		/// A null row sorts before every row; otherwise rows are ordered by Id.
		/// </summary>
		public int CompareTo(DaliEmergencyRowViewModel other)
		{
			if (other == null) return 1;
			return Id.CompareTo(other.Id);
		}

		public delegate DaliEmergencyRowViewModel Factory(int id, DaliCommandsManager commandsManager);
	}
}
