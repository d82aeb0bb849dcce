/*
 * Turns a logic gate's raw input byte into a localized description by range. 0 means not used, 1
 * to 16 are channel thresholds, and 17 to 24 are calculator conditions. 25 and up are group
 * objects, where an odd code means normal and an even code means inverted.
 */
using System.Collections.Generic;
using lanleLor.AnalogDevice.Interfaces;
using AnalogLocalization = lanleLor.AnalogDevice.Localization.LocalizableStrings;
using lanleLor.Utils;
namespace lanleLor.Wss.Model
{
    internal class WssLogicInputRenderer : IWssLogicInputRenderer
    {
        public string RenderInput(byte inputConfigurationRaw)
        {
            if (inputConfigurationRaw == 0)
            {
                return AnalogLocalization.Localized("NotUsed");
            }

            int numberOfPhysicalExtension;
            // Only 25 to 28 are in the map, so any higher value throws KeyNotFoundException.
            if (inputConfigurationRaw >= 25)
            {
                var inputToObject = new Dictionary<int, int>
                {
                    {25, 1},
                    {26, 1},
                    {27, 2},
                    {28, 2}
                };
                // For example, 27 is odd and renders as group object 2, while 28 renders as
                // inverted group object 2.
                if (inputConfigurationRaw % 2 == 1)
                {
                    return string.Format(AnalogLocalization.Localized("GroupObjectInput"), inputToObject[inputConfigurationRaw]);
                }
                else
                {
                    return string.Format(AnalogLocalization.Localized("GroupObjectInputInverted"), inputToObject[inputConfigurationRaw]);
                }
            }

            if (inputConfigurationRaw <= 16)
            {
                // Each channel takes four codes. For example, 7 gives remainder (7-1)%4=2 and
                // channel 'a'.Offset(1). That means threshold 2, and because 2 is even, the
                // falls-below text.
                var leftOverAfterCutting = ((inputConfigurationRaw) - 1) % 4;
                char channelNumber = 'a'.Offset((inputConfigurationRaw - 1) / 4);
                int thresholdNumber = leftOverAfterCutting <= 1 ? 1 : 2;
                if (leftOverAfterCutting % 2 != 0)
                {
                    return string.Format(AnalogLocalization.Localized("ChannelThresholdValueFallsExceeded"), channelNumber, thresholdNumber);
                }
                else
                {
                    return string.Format(AnalogLocalization.Localized("ChannelThresholdValueFallsBelow"), channelNumber, thresholdNumber);
                }
            }
            else
            {
                // Each calculator takes two codes. For example, 17 gives calculator 1 fulfilled,
                // 18 gives calculator 1 not fulfilled, and 24 gives (24-17)/2+1=4 not fulfilled.
                var leftOverAfterCutting = inputConfigurationRaw - 17;
                numberOfPhysicalExtension = (leftOverAfterCutting) / 2;
                if (leftOverAfterCutting % 2 != 0)
                {
                    return string.Format(AnalogLocalization.Localized("CalculationConditionNotFulfilled"), numberOfPhysicalExtension + 1);
                }
                else
                {
                    return string.Format(AnalogLocalization.Localized("CalculationConditionFulfilled"), numberOfPhysicalExtension + 1);
                }

            }
        }
    }
}
