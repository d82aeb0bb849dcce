/*
 * Builds the editable value view model that lets a user view, write and reset one analog input
 * channel value. The object data type picks an int or a double editor, and the channel's min/max
 * tuple becomes its range. Both editors get the same parameter set: a zero default, cyclic
 * refresh, and write and reset actions bound to the device and channel. Optional callbacks run
 * after the device call returns.
 */
using System;
using System.ComponentModel;
using lanleLor.AnalogDevice.Model;
using lanleLor.GUI.ViewModels;

namespace lanleLor.AnalogDevice.ViewModels
{
    /// <summary>
    /// Holds no state, so one instance can build editors for any number of channels.
    /// </summary>
    public class ValueViewModelFactory
    {
        public ValueViewModelBase CreateValueViewModel<T>(byte channelNumber, IDeviceWithAnalogInputs device, AnalogObjectDataType analogObjectDataType, 
            Tuple<T, T> minMaxInfo, string unit = "", Action actionOnValueWritten = null, Action actionOnValueCancelled = null) where T : struct
        {
            // Local converters for the range bounds. Convert.ChangeType to int rounds to the
            // nearest integer with ties going to even, and throws OverflowException outside the
            // int range; for example, a range of 0.5..99.5 becomes 0..100.
            int TypeArgToIntConverter(T t) => (int) Convert.ChangeType(t, typeof(int));
            double TypeArgToDoubleConverter(T t) => (double)Convert.ChangeType(t, typeof(double));

            // All integer-like types, including the 1-bit type and the 8-bit DPT 5001 percentage,
            // share the int editor; only the two float types use the double editor.
            switch (analogObjectDataType)
            {
                case AnalogObjectDataType.BIT1_UNSIGNED:
                    return new EditableIntOutputViewModel(CreateEditableOutputParams(
                        channelNumber, device, TypeArgToIntConverter(minMaxInfo.Item1), 
                        TypeArgToIntConverter(minMaxInfo.Item2), unit, analogObjectDataType, actionOnValueWritten, actionOnValueCancelled));
                case AnalogObjectDataType.BIT8_SIGNED:
                    return new EditableIntOutputViewModel(CreateEditableOutputParams(
                        channelNumber, device, TypeArgToIntConverter(minMaxInfo.Item1), 
                        TypeArgToIntConverter(minMaxInfo.Item2), unit, analogObjectDataType, actionOnValueWritten, actionOnValueCancelled));
                case AnalogObjectDataType.BIT8_UNSIGNED:
                    return new EditableIntOutputViewModel(CreateEditableOutputParams(
                        channelNumber, device, TypeArgToIntConverter(minMaxInfo.Item1), 
                        TypeArgToIntConverter(minMaxInfo.Item2), unit, analogObjectDataType, actionOnValueWritten, actionOnValueCancelled));
                case AnalogObjectDataType.BIT8_DPT_5001:
                    return new EditableIntOutputViewModel(CreateEditableOutputParams(
                        channelNumber, device, TypeArgToIntConverter(minMaxInfo.Item1), 
                        TypeArgToIntConverter(minMaxInfo.Item2), unit, analogObjectDataType, actionOnValueWritten, actionOnValueCancelled));
                case AnalogObjectDataType.BIT16_SIGNED:
                    return new EditableIntOutputViewModel(CreateEditableOutputParams(
                        channelNumber, device, TypeArgToIntConverter(minMaxInfo.Item1), 
                        TypeArgToIntConverter(minMaxInfo.Item2), unit, analogObjectDataType, actionOnValueWritten, actionOnValueCancelled));
                case AnalogObjectDataType.BIT16_UNSIGNED:
                    return new EditableIntOutputViewModel(CreateEditableOutputParams(
                        channelNumber, device, TypeArgToIntConverter(minMaxInfo.Item1), 
                        TypeArgToIntConverter(minMaxInfo.Item2), unit, analogObjectDataType,actionOnValueWritten, actionOnValueCancelled));
                case AnalogObjectDataType.BIT16_FLOAT:
                    return new EditableDoubleOutputViewModel(CreateEditableOutputParams(
                        channelNumber, device, TypeArgToDoubleConverter(minMaxInfo.Item1), 
                        TypeArgToDoubleConverter(minMaxInfo.Item2), unit, analogObjectDataType, actionOnValueWritten, actionOnValueCancelled));
                case AnalogObjectDataType.BIT32_FLOAT:
                    return new EditableDoubleOutputViewModel(CreateEditableOutputParams(
                        channelNumber, device, TypeArgToDoubleConverter(minMaxInfo.Item1), 
                        TypeArgToDoubleConverter(minMaxInfo.Item2), unit,analogObjectDataType, actionOnValueWritten, actionOnValueCancelled));
                // Irrelevant has no editable value and returns null, so callers must cope with a
                // null editor; any other unlisted type throws.
                case AnalogObjectDataType.Irrelevant: 
                    return null;
                default:
                    throw new InvalidOperationException("Unknown data type: " + analogObjectDataType);
            }
        }

        /// <summary>
        /// Convenience overload for double ranges with no unit; it forwards with T fixed to double.
        /// </summary>
        public ValueViewModelBase CreateValueViewModel(byte channelNumber, IAnalogDevice device, AnalogObjectDataType analogObjectDataType,
            Tuple<double,double> minAndMaxValueForChannel, Action actionOnValueWritten = null, Action actionOnValueCancelled = null)
        {
            return CreateValueViewModel<double>(channelNumber, device, analogObjectDataType, minAndMaxValueForChannel, string.Empty, actionOnValueWritten, actionOnValueCancelled);
        }

        /// <summary>
        /// DefaultValue is default(T), which is zero for the numeric types used here, and values
        /// refresh cyclically.
        /// </summary>
        private EditableOutputParams<T> CreateEditableOutputParams<T>(T minValue, T maxValue, Action<T> writeValueAction, Action resetValueAction, string unit) where T : struct
        {
            return new EditableOutputParams<T>
            {
                DefaultValue = new T(),
                RefreshType = Refreshtype.Cyclic,
                Range = new MinMax<T>(minValue, maxValue),
                WriteValue =  writeValueAction,
                ResetValue = resetValueAction,
                Unit = unit
            };
        }

        /// <summary>
        /// Binds the write and reset actions to one device channel. Each optional callback runs
        /// only after its device call returns, so an exception from the device skips the callback.
        /// </summary>
        private EditableOutputParams<T> CreateEditableOutputParams<T>(byte channelIndex, IDeviceWithAnalogInputs device, T minValue, T maxValue, string unit, AnalogObjectDataType objectDataType, 
            Action actionOnValueWritten = null, Action actionOnValueCancelled = null) where T : struct
        {
            return CreateEditableOutputParams<T>(minValue, maxValue, 
                value =>
                {
                    device.SetAnalogInputValue(channelIndex, value);
                    actionOnValueWritten?.Invoke();
                }, 
                () =>
                {
                    device.ResetAnalogInputValue(channelIndex);
                    actionOnValueCancelled?.Invoke();
                }, 
                unit);
        }
    }
}
