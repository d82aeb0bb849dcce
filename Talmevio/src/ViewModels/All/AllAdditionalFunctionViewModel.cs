/*
 * Holds the button state for one extra function of a group row. The caption shows the localized
 * status. The button shows only when the function is active, configuration mode is on and new
 * properties are supported, and each of these setters raises IsButtonVisibile. SendCommand hands
 * the group and this model to the parent row and then flips the status.
 */
using System.Linq.Expressions;

using Extension.DALI.Localization;
using Extension.DALI.Model;

using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels.All
{
	public class AllAdditionalFunctionViewModel : ViewModelBase
	{
		private bool _areNewProperties;
		private readonly AllRowViewModel _parent;
		private readonly int _group;
		private bool _isConfigurationMode;
		private bool _isActive;
		private AdditionalFunctionStatus _additionalFunctionStatus;

		public AdditionalFunction AdditionalFunction { get; private set; }

		public bool IsColumnVisible { get; private set; }

		/// <summary>
		/// For example, active and in configuration mode but without new-property support gives
		/// false.
		/// </summary>
		public bool IsButtonVisibile => _isActive && _isConfigurationMode && _areNewProperties;

		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				if (_isActive == value)
				{
					return;
				}
				_isActive = value;
				OnPropertyChanged(() => IsButtonVisibile);
			}
		}

		public AdditionalFunctionStatus AdditionalFunctionStatus
		{
			get { return _additionalFunctionStatus; }
			set
			{
				if (_additionalFunctionStatus == value)
				{
					return;
				}
				_additionalFunctionStatus = value;
				// Caption follows the status, and an unknown status shows "-", the same as the
				// initial caption.
				Caption = GetCaption(value);
			}
		}

		private static string GetCaption(AdditionalFunctionStatus status)
		{
			switch (status)
			{
				case AdditionalFunctionStatus.Inactive:
					return (string)LocalizableStrings.Messages["Inactive"];
				case AdditionalFunctionStatus.Actual:
					return (string)LocalizableStrings.Messages["Active"];
				case AdditionalFunctionStatus.Standby:
					return (string)LocalizableStrings.Messages["Standby"];
				default:
					return "-";
			}
		}

		public AllAdditionalFunctionViewModel(AdditionalFunction additionalFunction, int group, AllRowViewModel parent, bool isColumnVisible = true)
		{
			IsActive = false;
			AdditionalFunction = additionalFunction;
			IsColumnVisible = isColumnVisible;
			Caption = "-";
			_group = group;
			_parent = parent;
			_isConfigurationMode = false;
			_areNewProperties = false;
		}

		public void AreNewPropertiesSupported(bool areNewProperties)
		{
			_areNewProperties = areNewProperties;
			OnPropertyChanged(() => IsButtonVisibile);
		}

		public void SetConfigurationMode(bool e)
		{
			if (_isConfigurationMode == e)
			{
				return;
			}
			_isConfigurationMode = e;
			OnPropertyChanged(() => IsButtonVisibile);
		}

		public void SendCommand()
		{
			_parent.SendCommand(_group, this);
			// Actual becomes Inactive, and any other status, including Standby, becomes Actual.
			AdditionalFunctionStatus = AdditionalFunctionStatus == AdditionalFunctionStatus.Actual
										   ? AdditionalFunctionStatus.Inactive
										   : AdditionalFunctionStatus.Actual;
		}
	}
}
