/*
 * Turns a 4-byte measured value for one output into display text. The bytes are decoded by
 * DataPointTypesConverter.DecodeF32, formatted with a number format chosen by value type, and
 * followed by the ValueType's Description text.
 */
using System;
using System.ComponentModel;
using lanleLor.Base;
using lanleLor.Utils;

namespace lanleLor.Quasator.Model
{
    using System.Collections.Generic;
    using System.Linq;

    public class ValueReadEventArgs
    {
        public byte OutputIndex { get; }
        public string RenderedValue { get; }
        public ValueType ValueType { get; }

        /// <summary>
        /// Frequency shows two decimals, the other electrical values show three, and powers show
        /// whole numbers; a ValueType missing from this table makes the constructor throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<ValueType, string> Formats = new Dictionary<ValueType, string>
        {
            {ValueType.Frequency, "F2"},
            {ValueType.Current, "F3"},
            {ValueType.Voltage, "F3"},
            {ValueType.PowerFactor, "F3"},
            {ValueType.CrestFactor, "F3"},
            {ValueType.ActivePower, "F0"},
            {ValueType.ApparentPower, "F0"}
        };

        public ValueReadEventArgs(byte outputIndex, IEnumerable<byte> data, ValueType valueType)
        {
            OutputIndex = outputIndex;
            ValueType = valueType;
            var array = data?.ToArray();
            // Null data, or data that is not exactly 4 bytes, leaves RenderedValue null.
            if (array == null || array.Length != 4)
                return;

            var value = DataPointTypesConverter.DecodeF32(array, true);
            var format = Formats[valueType];
            RenderedValue = $"{value.ToString(format)} {valueType.ExtractAttributeFromEnumValue<DescriptionAttribute>().Description}";
            
        }


    }
}
