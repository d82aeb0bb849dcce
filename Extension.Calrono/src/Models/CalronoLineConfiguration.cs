/*
 * One configuration byte of a coupling direction, decoded with the masks of Consts. The group byte
 * gives the two group ranges and the group repeat flag; the individually addressed byte gives the
 * PA filter, broadcast, the PA and broadcast repeat flags and the telegram confirmation. A two-bit
 * field reads 11 filter, 01 forward, 10 block.
 */
using lanleLor.Base;

namespace lanleLor.Calrono.Models
{
    public class CalronoLineConfiguration
    {
        private const int GroupTelegrams14To31Shift = 2;
        private const int TelegramConfirmationShift = 5;

        public CalronoLineConfiguration(byte value)
        {
            Value = value;
        }

        public byte Value { get; }

        public Status GroupTelegrams0To13Filter => ToStatus((Value & Consts.Groups0_13Mask) == Consts.FilterEnabled);
        public Status GroupTelegrams0To13Route => ToStatus((Value & Consts.Groups0_13Mask) == Consts.ForwardEnabled);
        public Status GroupTelegrams0To13Block => ToStatus((Value & Consts.Groups0_13Mask) == Consts.BlockEnabled);

        public Status GroupTelegrams14To31Filter => ToStatus((Value & Consts.Groups14_31Mask) >> GroupTelegrams14To31Shift == Consts.FilterEnabled);
        public Status GroupTelegrams14To31Route => ToStatus((Value & Consts.Groups14_31Mask) >> GroupTelegrams14To31Shift == Consts.ForwardEnabled);
        public Status GroupTelegrams14To31Block => ToStatus((Value & Consts.Groups14_31Mask) >> GroupTelegrams14To31Shift == Consts.BlockEnabled);

        public Status RepeatGroupTransmissionErrors => ToStatus((Value & Consts.RepeatGroupTransmissionErrorsMask) != 0);

        public Status PhysicalAddressFilterSettingsFilter => ToStatus((Value & Consts.PaMask) == Consts.FilterEnabled);
        public Status PhysicalAddressFilterSettingsBlock => ToStatus((Value & Consts.PaMask) == Consts.BlockEnabled);

        public Status RepeatPaTransmissionErrors => ToStatus((Value & Consts.RepeatPaTransmissionErrorsMask) != 0);

        public Status BroadcastFilterSettingsRoute => ToStatus((Value & Consts.BroadcastMask) == Consts.BroadcastForwardEnabled);
        public Status BroadcastFilterSettingsBlock => ToStatus((Value & Consts.BroadcastMask) != Consts.BroadcastForwardEnabled);

        public Status RepeatBroadcastTransmissionErrors => ToStatus((Value & Consts.RepeatBroadcastTransmissionErrorsMask) != 0);

        /// <summary>
        /// The resource key of the three confirmation bits, e.g. "TelegramConfirmationMode2".
        /// </summary>
        public string TelegramConfirmationMode => $"TelegramConfirmationMode{(Value & Consts.TelegramConfirmationMask) >> TelegramConfirmationShift}";

        private static Status ToStatus(bool isSet) => isSet ? Status.On : Status.Off;
    }
}
