/*
 * Drives a newer DALI ballast through fixed enum choices for brightness, emergency converter, fade
 * time and mode, all taken from a shared view configuration. Because
 * UpdateDeviceSettingsUponChange is switched off, editing a value sends nothing. Instead the whole
 * set goes out in one acknowledged request, once during construction and again on ApplyChanges.
 * The saved settings are written only after that request succeeds, so a failed send leaves the
 * saved values untouched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.Utils;

namespace Extension.DALI.ViewModels.DaliBallastSelection;

public class NewDaliBallastSelectionViewModel : DaliBallastSelectionViewModelBase
{
	private EmergencyConverters _emergancyConverter;

	/// <summary>
	/// Holds the result of the most recent SendSettingsToDevice call. ApplyChangesHandler checks it
	/// before saving anything.
	/// </summary>
	private bool _settingsSent;

	public ICommand ApplyChanges { get; }

	public Dictionary<DimmingMode, string> DimmingModes { get; }

	public Dictionary<BrightnessLevelSelected, string> BrightnessLevelSelectedModes { get; }

	public Dictionary<BrightnessLevelUnselected, string> BrightnessLevelUnselectedModes { get; }

	public Dictionary<EmergencyConverters, string> EmergencyConverters { get; }

	public Dictionary<FadeTime, string> FadeTimes { get; }

	public BrightnessLevelSelected CurrentBrightnessLevelSelected
	{
		get
		{
			// The raw byte is cast straight to the enum. RestorePersistedSettings replaces
			// undefined saved values at startup, so this cast begins from a defined member.
			return (BrightnessLevelSelected)_brightnessLevelSelectedRaw;
		}
		set
		{
			_brightnessLevelSelectedRaw = (byte)value;
			OnPropertyChanged("CurrentBrightnessLevelSelected");
		}
	}

	public BrightnessLevelUnselected CurrentBrightnessLevelUnselected
	{
		get
		{
			return (BrightnessLevelUnselected)_brightnessLevelUnselectedRaw;
		}
		set
		{
			_brightnessLevelUnselectedRaw = (byte)value;
			OnPropertyChanged("CurrentBrightnessLevelUnselected");
		}
	}

	public EmergencyConverters CurrentEmergencyConverter
	{
		get
		{
			return _emergancyConverter;
		}
		set
		{
			_emergancyConverter = value;
			OnPropertyChanged("CurrentEmergencyConverter");
		}
	}

	public NewDaliBallastSelectionViewModel(IDaliDevice daliDevice, IEventAggregator eventAggregator, LightDeviceSettings lightDeviceSettings, IMessageBoxService messageBoxService)
		: base(daliDevice, eventAggregator, lightDeviceSettings, messageBoxService)
	{
		UpdateDeviceSettingsUponChange = false;
		DaliViewSettings new24ViewSettings = DaliViewSettingsConfigurator.ProvideConfiguration();
		// Fade-time keys 0, 2, 4 and 6 map to 0, 1, 2 and 4. Unlike the older ballast, key 0 is
		// allowed here.
		InitializeViewModels(new List<Tuple<byte, double>>
		{
			new Tuple<byte, double>(0, 0.0),
			new Tuple<byte, double>(2, 1.0),
			new Tuple<byte, double>(4, 2.0),
			new Tuple<byte, double>(6, 4.0)
		}, new List<double> { 1.0, 2.0, 4.0, 8.0 });
		BrightnessLevelSelectedModes = new24ViewSettings.BrightnessLevelSelectedModes;
		BrightnessLevelUnselectedModes = new24ViewSettings.BrightnessLevelUnselectedModes;
		DimmingModes = new24ViewSettings.DimmingModes;
		EmergencyConverters = new24ViewSettings.EmergencyConverters;
		FadeTimes = new24ViewSettings.FadeTimes;
		EmergencyConverters = new24ViewSettings.EmergencyConverters;
		RestorePersistedSettings(daliDevice, lightDeviceSettings);
		SendSettingsToDevice();
		ApplyChanges = new DelegateBasedCommand(ApplyChangesHandler);
	}

	private void RestorePersistedSettings(IDaliDevice daliDevice, LightDeviceSettings lightDeviceSettings)
	{
		_brightnessLevelSelectedRaw = (byte)LightDeviceSettings.BrightnessLevelSelected;
		_brightnessLevelUnselectedRaw = (byte)LightDeviceSettings.BrightnessLevelUnselected;
		// A saved value with no matching enum member falls back to 255 for the selected level and
		// to 0 for the unselected level.
		if (!Enum.IsDefined(typeof(BrightnessLevelSelected), _brightnessLevelSelectedRaw))
		{
			_brightnessLevelSelectedRaw = 255;
		}
		if (!Enum.IsDefined(typeof(BrightnessLevelUnselected), _brightnessLevelUnselectedRaw))
		{
			_brightnessLevelUnselectedRaw = 0;
		}
		CurrentBrightnessLevelSelected = (BrightnessLevelSelected)_brightnessLevelSelectedRaw;
		CurrentBrightnessLevelUnselected = (BrightnessLevelUnselected)_brightnessLevelUnselectedRaw;
		// The device properties are set here because SendSettingsToDevice reads brightness from
		// the device rather than from the raw fields.
		base.DaliDevice.BrightnessSelected = (byte)_brightnessLevelSelectedRaw;
		base.DaliDevice.BrightnessUnselected = (byte)_brightnessLevelUnselectedRaw;
		// The emergency converter byte is cast without the defined-value check used for the
		// brightness levels.
		CurrentEmergencyConverter = (EmergencyConverters)LightDeviceSettings.EmergencyConverterSelectionMode;
		DimmingViewModel.FadeTimeKey = LightDeviceSettings.FadeTime;
		FlashingViewModel.FlashingPeriodKey = LightDeviceSettings.FlashingPeriod;
		// A device without dimming support is forced into SwitchingMode, whatever mode was saved.
		CurrentDimmingMode = (daliDevice.Capabilities.HasDimmingMode ? lightDeviceSettings.DimmingMode : DimmingMode.SwitchingMode);
		CurrentDimmingViewModel = GetViewModel(CurrentDimmingMode);
	}

	protected override ViewModelBase GetViewModel(DimmingMode mode)
	{
		// Switching and dimming share DimmingViewModel, and blinking uses FlashingViewModel. Any
		// other mode gives null.
		switch (mode)
		{
		case DimmingMode.BlinkingMode:
			return FlashingViewModel;
		case DimmingMode.DimmingMode:
			return DimmingViewModel;
		case DimmingMode.SwitchingMode:
			return DimmingViewModel;
		default:
			return null;
		}
	}

	private void SendSettingsToDevice()
	{
		try
		{
			// All settings go out together and the call waits for an acknowledgement. An exception
			// is logged and recorded in _settingsSent rather than rethrown.
			base.DaliDevice.ApplySetDimmingModeRequest(base.DaliDevice.BrightnessSelected, base.DaliDevice.BrightnessUnselected, DimmingViewModel.FadeTimeKey, FlashingViewModel.FlashingPeriodKey, CurrentDimmingMode, CurrentEmergencyConverter, waitForAcknowledge: true);
			_settingsSent = true;
		}
		catch (Exception ex)
		{
			_settingsSent = false;
			Logger.GetLogger().LogError(ex, "Failed to send settings to device. Reason: " + ex.Message);
		}
	}

	private void ApplyChangesHandler()
	{
		// The edited raw values must be copied onto the device first, because SendSettingsToDevice
		// takes brightness from the device properties.
		base.DaliDevice.BrightnessSelected = (byte)_brightnessLevelSelectedRaw;
		base.DaliDevice.BrightnessUnselected = (byte)_brightnessLevelUnselectedRaw;
		SendSettingsToDevice();
		// On a failed send, the method returns before saving, so the saved settings keep their
		// previous values.
		if (!_settingsSent)
		{
			return;
		}
		try
		{
			LightDeviceSettings.BrightnessLevelSelected = _brightnessLevelSelectedRaw;
			LightDeviceSettings.BrightnessLevelUnselected = _brightnessLevelUnselectedRaw;
			LightDeviceSettings.EmergencyConverterSelectionMode = (byte)CurrentEmergencyConverter;
		}
		catch (Exception ex)
		{
			Logger.GetLogger().LogError(ex, "Failed to save settings. Reason: " + ex.Message);
		}
	}
}
