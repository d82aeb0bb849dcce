/*
 * Turns one byte into the operation modes it enables: bit i selects the i-th value of
 * OperationMode, in the order Enum.GetValues returns them.
 */
using Extension.Lorvivia.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Lorvivia.Model
{
    public class SupportedModesMapper
    {
        /// <summary>
        /// Holds a deferred LINQ query that is re-evaluated on every Contains, Any or ToString
        /// call. Example: 5 (bits 0 and 2) yields the first and third modes. Indexing the 8-bit
        /// BitArray at position 8 or higher throws, so the enum can have at most eight values.
        /// </summary>
        public IEnumerable<OperationMode> SupportedFields;
        public SupportedModesMapper(byte rawData)
        {
            var bitArray = new BitArray(new[] { rawData });
            SupportedFields = Enum.GetValues(typeof(OperationMode)).OfType<OperationMode>().Where((o, i) => bitArray[i]);
        }

        public bool CheckIfOperationModeIsSupported(OperationMode operationMode)
        {
            return SupportedFields.Contains(operationMode);
        }

        public override string ToString()
        {
            if (!SupportedFields.Any()) return string.Empty;
            return string.Join(", ", SupportedFields.Select(som => LocalizableStrings.Messages[som.ToString()]));
        }
    }
}
