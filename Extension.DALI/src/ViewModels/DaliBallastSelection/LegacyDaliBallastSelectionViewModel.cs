/*
 * Shows brightness levels as percentages and offers switching, dimming or blinking modes for an
 * older DALI ballast, storing the raw bytes in fields inherited from the base class. The
 * constructor builds the fade-time table and mode labels, restores the saved settings, and then
 * pushes them to the device, so the device starts out matching what was saved. The percentage
 * setters only change the raw field. The two commands later copy one raw brightness value each to
 * both the device and the saved settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace Extension.DALI.ViewModels.DaliBallastSelection;

public class LegacyDaliBallastSelectionViewModel : DaliBallastSelectionViewModelBase
{
	private Dictionary<DimmingMode, string> _dimmingModes;

	public ICommand SetBrightnessLevelSelected { get; }

	public ICommand SetBrightnessLevelUnselected { get; }

	public int BrightnessLevelSelected
	{
		get
		{
			// Each read converts the stored raw value to a percentage, so the view always sees the
			// form that ByteUtils produces from the raw byte.
			return ByteUtils.ToPercents((byte)_brightnessLevelSelectedRaw);
		}
		set
		{
			// The cast to byte wraps in the default unchecked context, so an input of 300 is
			// stored as if it were 44. This setter does not reach the device; only the
			// SetBrightnessLevelSelected command does.
			_brightnessLevelSelectedRaw = ByteUtils.FromPercents((byte)value);
			OnPropertyChanged("BrightnessLevelSelected");
		}
	}

	public int BrightnessLevelUnselected
	{
		get
		{
			return ByteUtils.ToPercents((byte)_brightnessLevelUnselectedRaw);
		}
		set
		{
			_brightnessLevelUnselectedRaw = ByteUtils.FromPercents((byte)value);
			OnPropertyChanged("BrightnessLevelUnselected");
		}
	}

	public Dictionary<DimmingMode, string> DimmingModes
	{
		get
		{
			return _dimmingModes;
		}
		set
		{
			_dimmingModes = value;
			OnPropertyChanged("DimmingModes");
		}
	}

	public LegacyDaliBallastSelectionViewModel(IDaliDevice daliDevice, IEventAggregator eventAggregator, LightDeviceSettings lightDeviceSettings, IMessageBoxService messageBox)
		: base(daliDevice, eventAggregator, lightDeviceSettings, messageBox)
	{
		// Keys are assigned by position starting at 1, so 0.7 gets key 1 and 90.5 gets key 15. No
		// key 0 is offered.
		List<double> fadeTimes = new List<double>
		{
			0.7, 1.0, 1.4, 2.0, 2.8, 4.0, 5.7, 8.0, 11.7, 16.0,
			22.6, 32.0, 45.3, 64.0, 90.5
		};
		List<Tuple<byte, double>> fadeTimesKeyTime = fadeTimes.Select((double t, int i) => new Tuple<byte, double>((byte)(i + 1), t)).ToList();
		DimmingModes = InitializeDimmingModes();
		InitializeViewModels(fadeTimesKeyTime, new List<double> { 1.0, 2.0, 4.0, 8.0 });
		// Restoring must come first, because SetDataOnDevice reads the raw brightness fields and
		// CurrentDimmingMode that this call fills in.
		RestorePersistedSettings(daliDevice, lightDeviceSettings);
		SetDataOnDevice(DaliDevice);
		// The switching choice is enabled only when the device reports that it supports a dimming
		// mode.
		IsSwitchingEnabled = DaliDevice.Capabilities.HasDimmingMode;
		SetBrightnessLevelSelected = new DelegateBasedCommand(delegate
		{
			DaliDevice.BrightnessSelected = (byte)_brightnessLevelSelectedRaw;
			LightDeviceSettings.BrightnessLevelSelected = _brightnessLevelSelectedRaw;
		});
		SetBrightnessLevelUnselected = new DelegateBasedCommand(delegate
		{
			DaliDevice.BrightnessUnselected = (byte)_brightnessLevelUnselectedRaw;
			LightDeviceSettings.BrightnessLevelUnselected = _brightnessLevelUnselectedRaw;
			// The unselected level is also sent as the device's central value, using the same raw
			// byte.
			DaliDevice.SetCentralValue((byte)_brightnessLevelUnselectedRaw);
		});
	}

	private void RestorePersistedSettings(IDaliDevice daliDevice, LightDeviceSettings lightDeviceSettings)
	{
		_brightnessLevelSelectedRaw = (byte)LightDeviceSettings.BrightnessLevelSelected;
		_brightnessLevelUnselectedRaw = (byte)LightDeviceSettings.BrightnessLevelUnselected;
		// A device without dimming support is forced into SwitchingMode, whatever mode was saved.
		CurrentDimmingMode = (daliDevice.Capabilities.HasDimmingMode ? lightDeviceSettings.DimmingMode : DimmingMode.SwitchingMode);
		OnDimmingModeChanged(CurrentDimmingMode);
	}

	private void SetDataOnDevice(IDaliDevice daliDevice)
	{
		daliDevice.BrightnessSelected = (byte)_brightnessLevelSelectedRaw;
		daliDevice.BrightnessUnselected = (byte)_brightnessLevelUnselectedRaw;
		// The saved fade time is raised to at least 1 to match the table keys, so a saved 0
		// becomes key 1 (0.7).
		daliDevice.FadeTime = Math.Max((byte)1, LightDeviceSettings.FadeTime);
		daliDevice.FlashingPeriod = LightDeviceSettings.FlashingPeriod;
		// The device's own properties are passed back here, so SetDimmingMode receives the clamped
		// fade time rather than the saved one.
		daliDevice.SetDimmingMode(daliDevice.FadeTime, daliDevice.FlashingPeriod, CurrentDimmingMode);
	}

	private static Dictionary<DimmingMode, string> InitializeDimmingModes()
	{
		return new Dictionary<DimmingMode, string>
		{
			{
				DimmingMode.SwitchingMode,
				(string)LocalizableStrings.Messages["Switching"]
			},
			{
				DimmingMode.DimmingMode,
				(string)LocalizableStrings.Messages["Dimming"]
			},
			{
				DimmingMode.BlinkingMode,
				(string)LocalizableStrings.Messages["Blinking"]
			}
		};
	}
}
