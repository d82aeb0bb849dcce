/*
 * Decodes the low six bits of a status value into six on/off flags, one StatusViewModel per bit.
 * InitializeOutputStatuses has to run before DecodeOutputStatuses, because decoding writes into
 * the objects it creates.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Quasator.ViewModels
{
    /// <summary>
    /// The part of the status byte with the safety priorities, forced operation, function time and
    /// negative active power; StatusByteViewModel.cs creates and decodes these with its own bits.
    /// </summary>
    public sealed partial class StatusByteViewModel : ViewModelBase
    {
        /// <summary>
        /// Each mask is one bit, from bit 0 to bit 5; bits 6 and 7 are not read here.
        /// </summary>
        private const int SafetyPriority1Mask           = 0b0000_0001;
        private const int SafetyPriority2Mask           = 0b0000_0010;
        private const int SafetyPriority3Mask           = 0b0000_0100;
        private const int ForcedOperationActiveMask     = 0b0000_1000;
        private const int FunctionTimeActiveMask        = 0b0001_0000;
        private const int ActivePowerNegativeMask       = 0b0010_0000;

        /// <summary>
        /// Each flag uses the OnOff type, so a set bit binds as Status01 and a clear bit as the
        /// Status default.
        /// </summary>
        private void InitializeOutputStatuses()
        {
            SafetyPriority1 = new StatusViewModel(StatusViewModel.StatusType.OnOff);
            SafetyPriority2 = new StatusViewModel(StatusViewModel.StatusType.OnOff);
            SafetyPriority3 = new StatusViewModel(StatusViewModel.StatusType.OnOff);
            ForcedOperationActive = new StatusViewModel(StatusViewModel.StatusType.OnOff);
            FunctionTimeActive = new StatusViewModel(StatusViewModel.StatusType.OnOff);
            ActivePowerNegative = new StatusViewModel(StatusViewModel.StatusType.OnOff);

        }

        private void DecodeOutputStatuses(int value)
        {
            // Every flag is set on each call, so a cleared bit turns its flag off. For example,
            // 0x29 (binary 0010_1001) sets SafetyPriority1, ForcedOperationActive and
            // ActivePowerNegative and clears the other three.
            SafetyPriority1.Status = (value & SafetyPriority1Mask) != 0;
            SafetyPriority2.Status = (value & SafetyPriority2Mask) != 0;
            SafetyPriority3.Status = (value & SafetyPriority3Mask) != 0;
            ForcedOperationActive.Status = (value & ForcedOperationActiveMask) != 0;
            FunctionTimeActive.Status = (value & FunctionTimeActiveMask) != 0;
            ActivePowerNegative.Status = (value & ActivePowerNegativeMask) != 0;
        }

        /// <summary>
        /// These setters raise no change notification; decoding updates each existing object's
        /// Status instead.
        /// </summary>
        public StatusViewModel SafetyPriority1 { get; set; }
        public StatusViewModel SafetyPriority2 { get; set; }
        public StatusViewModel SafetyPriority3 { get; set; }
        public StatusViewModel ForcedOperationActive { get; set; }
        public StatusViewModel FunctionTimeActive { get; set; }
        public StatusViewModel ActivePowerNegative { get; set; }
    }
}
