/*
 * Holds the broadcast brightness level of one group id, with Value, IsChecked and Switch kept in
 * step. User changes are sent through SetKnxGroupLevel only when new properties are supported.
 * After a user toggle, SetValue ignores the next three reported values so they do not overwrite
 * the toggle.
 */
using System.Linq.Expressions;

using Extension.DALI.Localization;

using lanleLor.Base.ViewModels;
using lanleLor.GUI.Controls;
using lanleLor.Talmevio.Communication;

namespace lanleLor.Talmevio.ViewModels.All
{
	public class AllBrightnessLevelViewModel : ViewModelBase
	{
		private int _value;
		private bool _isEditable;
		private readonly DaliCommandsManager _commandsManager;
		private readonly int _id;
		private bool _isChecked;
		private Status _switch;
		private int _blockCounter;
		private const int BlockCountOnValueChanged = 3;

		public Status Switch
		{
			get { return _switch; }
			set
			{
				if (_switch == value)
				{
					return;
				}

				_switch = value;
				OnPropertyChanged(() => Switch);
				// This chains into OnChecking, which sets Switch again; that second set returns
				// early because the value is equal.
				IsChecked = Switch == Status.On;
			}
		}

		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				if (_isChecked == value)
				{
					return;
				}

				_isChecked = value;
				OnPropertyChanged(() => IsChecked);
				OnChecking();
			}
		}

		public bool HasNewProperties { get; private set; }

		public bool IsEditable
		{
			get { return _isEditable; }
			set
			{
				if (_isEditable == value)
				{
					return;
				}
				_isEditable = value;
				OnPropertyChanged(() => IsEditable);
			}
		}

		public int Value
		{
			get { return _value; }
			set
			{
				if (_value == value)
				{
					return;
				}
				_value = value;
				OnPropertyChanged(() => Value);

				if (HasNewProperties)
				{
					// The byte cast wraps values outside 0 to 255, so 256 is sent as 0.
					_commandsManager.SetKnxGroupLevel((byte)Value, (byte)_id);
				}
				Switching();
			}
		}

		public AllBrightnessLevelViewModel(DaliCommandsManager commandsManager, int id)
		{
			_commandsManager = commandsManager;
			_id = id;
			SetCaption(false);
			HasNewProperties = false;
		}

		public void Initialize(bool hasNewProperties)
		{
			HasNewProperties = hasNewProperties;
			SetCaption(IsChecked);
		}

		public void Switching()
		{

			// Fields are written directly because the IsChecked setter would run OnChecking,
			// replacing Value with 0 or 255 and sending a command.
			_isChecked = Value != 0;
			OnPropertyChanged(() => IsChecked);
			SetCaption(_isChecked);
			_switch = Value == 0 ? Status.Off : Status.On;
			OnPropertyChanged(() => Switch);
		}

		private void OnChecking()
		{
			// Checking gives full level 255, unchecking gives 0.
			_value = _isChecked ? 255 : 0;
			OnPropertyChanged(() => Value);
			SetCaption(_isChecked);
			Switch = _isChecked ? Status.On : Status.Off;
			_blockCounter = BlockCountOnValueChanged;

			if (HasNewProperties)
			{
				_commandsManager.SetKnxGroupLevel((byte)Value, (byte)_id);
			}
		}

		private void SetCaption(bool isChecked) => Caption = (string)LocalizableStrings.Messages[isChecked ? "OnStatus" : "OffStatus"];

		public void SetConfigurationMode(bool e) => IsEditable = e && HasNewProperties;

		/// <summary>
		/// Right after a toggle the counter is 3, so the next three calls only count down and the
		/// fourth applies its value.
		/// </summary>
		public void SetValue(int value)
		{
			if (_blockCounter > 0)
			{
				_blockCounter--;
				return;
			}

			_value = value;
			OnPropertyChanged(() => Value);
			Switching();
		}
	}
}
