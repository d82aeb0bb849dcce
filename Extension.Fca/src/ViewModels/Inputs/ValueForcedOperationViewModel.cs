/*
 * Shows and edits the forced value of one binary input channel of an FCA device. The constructor
 * subscribes to the device's binary input data event and builds an editable 0–1 value whose write
 * and reset actions call the device for this channel. Incoming data for this channel updates an
 * overwritten-status flag and the displayed value. Value1 and Value2 are decoded from the channel
 * configuration.
 */
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.Fca.Data;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Localization;
using lanleLor.Fca.Model.Configuration;
using lanleLor.GUI.ViewModels;
using System;

namespace lanleLor.Fca.ViewModels.Inputs
{
	public class ValueForcedOperationViewModel : FcaChannelViewModelBase<FcaBinaryInputChannelConfiguration, FcaBinaryInputData>
	{
		private Status _objectValueOverwritten;
		private object _value1;
		private object _value2;
		public ValueForcedOperationViewModel(FcaBinaryInputChannelConfiguration channelConfiguration, IFcaDevice device, IBinaryInputValueTypeDecoder valueDecoder, lanleLor.Base.Interfaces.IHelpDisplayer helpDisplayer) : base(channelConfiguration, device, helpDisplayer)
		{
			// The device raises this event for every binary input channel, so the handler filters
			// by channel number.
			device.BinaryInputChannelDataUpdatedEvent += BinaryInputChannelDataUpdatedEvent;
			Caption = LocalizableStrings.Messages["ValueForcedOperation"].ToString();
			Value = new EditableIntOutputViewModel(new EditableOutputParams<int>
			{
				Caption = LocalizableStrings.Messages["ValueForcedOperation"].ToString(),
				RefreshType = GUI.ViewModels.Refreshtype.WriteWithManualRefresh,
				Range = new MinMax<int>(0, 1),
				ResetValue = delegate
				{
					// Reset clears the forced value on the device rather than writing a number.
					device.ResetBinaryInputValue(channelConfiguration.ChannelNumber);
				},
				WriteValue = delegate (int val)
				{
					// Within the 0–1 range, the byte cast keeps the value as it is, so 1 is sent
					// as byte 1.
					device.SetBinaryInputValue(channelConfiguration.ChannelNumber, (byte)val);
				}
			});
			Value.ValueViewModel.WriteAlwaysEnabled = true;
			// Value1 and Value2 are decoded only here, once, from the configuration.
			Value1 = valueDecoder.Decode(channelConfiguration.Value1, channelConfiguration.ValueTypeForValue1);
			Value2 = valueDecoder.Decode(channelConfiguration.Value2, channelConfiguration.ValueTypeForValue2);
		}
		public EditableIntOutputViewModel Value
		{
			get;
		}
		public Status ObjectValueOverwritten
		{
			get
			{
				return _objectValueOverwritten;
			}
			set
			{
				_objectValueOverwritten = value;
				OnPropertyChanged("ObjectValueOverwritten");
			}
		}
		public object Value1
		{
			get
			{
				return _value1;
			}
			set
			{
				_value1 = value;
				OnPropertyChanged("Value1");
			}
		}
		public object Value2
		{
			get
			{
				return _value2;
			}
			set
			{
				_value2 = value;
				OnPropertyChanged("Value2");
			}
		}
		private void BinaryInputChannelDataUpdatedEvent(object sender, EventArgs<FcaBinaryInputData> e)
		{
			// Updates for other channels are ignored.
			if (e.Data.Channel == ChannelConfiguration.ChannelNumber)
			{
				ApplyData(e.Data);
			}
		}
		public override void OnEnter()
		{
			// Asks the device to refresh this channel's data when the view is entered.
			Device.ScheduleBinaryInputDataRefresh(ChannelConfiguration.ChannelNumber);
			HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.Fca.Help.HelpForcedValueOperation_{0}.html"));
		}
		protected internal override void ApplyData(FcaBinaryInputData data)
		{
			// Yes maps to Warning, and any other value maps to Ok.
			ObjectValueOverwritten = (data.InputSingalOverwritten == AnalogNoYes.Yes) ? Status.Warning : Status.Ok;
			// The channel state goes through int to byte before it is set, so a state of 1 shows
			// as 1.
			Value.SetValue((byte)(int)data.StateOfChannel);
		}
		public override void SetConfigurationMode(bool isConfigurationModeEnabled)
		{
			// The value can be edited only while configuration mode is on.
			Value.IsEnabled = isConfigurationModeEnabled;
		}
	}
}
