/*
 * Shows a packed status word as separate indicators. Each indicator is a StatusViewModel with its
 * own display type and a localized caption. InternalValue connects the two forms. Setting it
 * unpacks the integer, mask by mask, into every indicator and then calls DecodeOutputStatuses with
 * the same value. Reading it packs the indicators back into one integer. The constructor builds
 * every indicator before InitializeOutputStatuses runs, and both accessors of InternalValue rely
 * on all indicators existing.
 */
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace lanleLor.Quasator.ViewModels
{
    public partial class StatusByteViewModel : ViewModelBase
    {
        /// <summary>
        /// In InternalValue these three use masks 0x8000 for SlaveCounter, 0x4000 for Wink and
        /// 0x2000 for FrequencySource.
        /// </summary>
        public StatusViewModel SlaveCounter { get; }
        public StatusViewModel FrequencySource { get; }
        public StatusViewModel Wink { get; }

        /// <summary>
        /// Masks 0x0800, 0x0400, 0x0200, 0x0100 and 0x0080, one bit each, in the order declared
        /// here.
        /// </summary>
        public StatusViewModel DayMonthSwitched { get; }
        public StatusViewModel DayMonthSwitchTime { get; }
        public StatusViewModel SealSwitch { get; }
        public StatusViewModel Address0Switch { get; }
        public StatusViewModel Address1Switch { get; }

        /// <summary>
        /// Masks 0x0040, 0x0020 and 0x0010 for A, B and C.
        /// </summary>
        public StatusViewModel SwitchA { get; }
        public StatusViewModel SwitchB { get; }
        public StatusViewModel SwitchC { get; }

        /// <summary>
        /// Masks 0x0008, 0x0004 and 0x0002 for A, B and C.
        /// </summary>
        public StatusViewModel VoltageMonitorPhaseCeA { get; }
        public StatusViewModel VoltageMonitorPhaseCeB { get; }
        public StatusViewModel VoltageMonitorPhaseCeC { get; }

        /// <summary>
        /// Masks 0x400000, 0x200000 and 0x100000, the highest bits that InternalValue uses. The
        /// constructor gives them the same caption keys as the three indicators above.
        /// </summary>
        public StatusViewModel VoltageMonitorPhaseAbA { get; }
        public StatusViewModel VoltageMonitorPhaseDraveVio { get; }
        public StatusViewModel VoltageMonitorPhaseAbC { get; }

        /// <summary>
        /// Masks 0x040000, 0x020000 and 0x010000 for A, B and C.
        /// </summary>
        public StatusViewModel VoltageMonitor15PctRangeA { get; }
        public StatusViewModel VoltageMonitor15PctRangeB { get; }
        public StatusViewModel VoltageMonitor15PctRangeC { get; }

        /// <summary>
        /// Masks 0x008000, 0x004000 and 0x002000 for A, B and C.
        /// </summary>
        public StatusViewModel VoltageMonitorOutOfRangeA { get; }
        public StatusViewModel VoltageMonitorOutOfRangeB { get; }
        public StatusViewModel VoltageMonitorOutOfRangeC { get; }

        /// <summary>
        /// Masks 0x000400, 0x000200 and 0x000100 for A, B and C.
        /// </summary>
        public StatusViewModel CounterOverflowImpulseInA { get; }
        public StatusViewModel CounterOverflowImpulseInB { get; }
        public StatusViewModel CounterOverflowImpulseInC { get; }

        /// <summary>
        /// VoltageMonitorFrequency uses mask 0x000080, and the three storage indicators use
        /// 0x000040, 0x000020 and 0x000010.
        /// </summary>
        public StatusViewModel VoltageMonitorFrequency { get; }
        public StatusViewModel DataInStoragePhaseA { get; }
        public StatusViewModel DataInStoragePhaseB { get; }
        public StatusViewModel DataInStoragePhaseC { get; }

        /// <summary>
        /// Mask 0x0008.
        /// </summary>
        public StatusViewModel SomePhaseConsumes { get; }

        /// <summary>
        /// Mask 0x0001, the lowest bit that InternalValue uses.
        /// </summary>
        public StatusViewModel NoPhaseConsumes { get; }


        /// <summary>
        /// Gets and sets value for all bits
        /// Getter is packing the bits into single byte
        /// Setter is unpacking the bits from given value
        /// </summary>     
        public int InternalValue
        {
            // Each indicator whose Status is true contributes its mask, and all masks are ORed
            // together, so the result can use bits up to 0x400000. For example, with only
            // DayMonthSwitched, VoltageMonitorPhaseAbA and NoPhaseConsumes true, the result is
            // 0x0800 | 0x400000 | 0x0001 = 0x400801.
            get
            {

                var result =
                     Bit(SlaveCounter.Status, 0x8000) |
                     Bit(Wink.Status, 0x4000) |
                     Bit(FrequencySource.Status, 0x2000) |

                     Bit(DayMonthSwitched.Status, 0x0800) |
                     Bit(DayMonthSwitchTime.Status, 0x0400) |
                     Bit(SealSwitch.Status, 0x0200) |
                     Bit(Address0Switch.Status, 0x0100) |
                     Bit(Address1Switch.Status, 0x0080) |

                     Bit(SwitchA.Status, 0x0040) |
                     Bit(SwitchB.Status, 0x0020) |
                     Bit(SwitchC.Status, 0x0010) |

                     Bit(VoltageMonitorPhaseCeA.Status, 0x0008) |
                     Bit(VoltageMonitorPhaseCeB.Status, 0x0004) |
                     Bit(VoltageMonitorPhaseCeC.Status, 0x0002) |

                     Bit(VoltageMonitorPhaseAbA.Status, 0x400000) |
                     Bit(VoltageMonitorPhaseDraveVio.Status, 0x200000) |
                     Bit(VoltageMonitorPhaseAbC.Status, 0x100000) |

                     Bit(VoltageMonitor15PctRangeA.Status, 0x040000) |
                     Bit(VoltageMonitor15PctRangeB.Status, 0x020000) |
                     Bit(VoltageMonitor15PctRangeC.Status, 0x010000) |

                     Bit(VoltageMonitorOutOfRangeA.Status, 0x008000) |
                     Bit(VoltageMonitorOutOfRangeB.Status, 0x004000) |
                     Bit(VoltageMonitorOutOfRangeC.Status, 0x002000) |

                     Bit(CounterOverflowImpulseInA.Status, 0x000400) |
                     Bit(CounterOverflowImpulseInB.Status, 0x000200) |
                     Bit(CounterOverflowImpulseInC.Status, 0x000100) |

                     Bit(VoltageMonitorFrequency.Status, 0x000080) |
                     Bit(DataInStoragePhaseA.Status, 0x000040) |
                     Bit(DataInStoragePhaseB.Status, 0x000020) |
                     Bit(DataInStoragePhaseC.Status, 0x000010) |

                     Bit(SomePhaseConsumes.Status, 0x0008) |

                     Bit(NoPhaseConsumes.Status, 0x0001);

                return result;
            }
            // Every indicator is assigned on each set, so a bit missing from value clears its
            // indicator, and no earlier state is kept. For example, 0x400801 sets
            // DayMonthSwitched, VoltageMonitorPhaseAbA and NoPhaseConsumes true. Every indicator
            // whose mask has no bit in 0x400801 becomes false. Bits that no mask covers, such as
            // 0x1000 or 0x800000, have no effect on the indicators.
            set
            {
                // The int overload of Bit returns 1 or 0, so comparing its result with 1 gives the
                // boolean that each indicator stores.
                SlaveCounter.Status = Bit(value, 0x8000) == 1;
                Wink.Status = Bit(value, 0x4000) == 1;
                FrequencySource.Status = Bit(value, 0x2000) == 1;

                DayMonthSwitched.Status = Bit(value, 0x0800) == 1;
                DayMonthSwitchTime.Status = Bit(value, 0x0400) == 1;
                SealSwitch.Status = Bit(value, 0x0200) == 1;
                Address0Switch.Status = Bit(value, 0x0100) == 1;
                Address1Switch.Status = Bit(value, 0x0080) == 1;

                SwitchA.Status = Bit(value, 0x0040) == 1;
                SwitchB.Status = Bit(value, 0x0020) == 1;
                SwitchC.Status = Bit(value, 0x0010) == 1;

                VoltageMonitorPhaseCeA.Status = Bit(value, 0x0008) == 1;
                VoltageMonitorPhaseCeB.Status = Bit(value, 0x0004) == 1;
                VoltageMonitorPhaseCeC.Status = Bit(value, 0x0002) == 1;

                VoltageMonitorPhaseAbA.Status = Bit(value, 0x400000) == 1;
                VoltageMonitorPhaseDraveVio.Status = Bit(value, 0x200000) == 1;
                VoltageMonitorPhaseAbC.Status = Bit(value, 0x100000) == 1;

                VoltageMonitor15PctRangeA.Status = Bit(value, 0x040000) == 1;
                VoltageMonitor15PctRangeB.Status = Bit(value, 0x020000) == 1;
                VoltageMonitor15PctRangeC.Status = Bit(value, 0x010000) == 1;

                VoltageMonitorOutOfRangeA.Status = Bit(value, 0x008000) == 1;
                VoltageMonitorOutOfRangeB.Status = Bit(value, 0x004000) == 1;
                VoltageMonitorOutOfRangeC.Status = Bit(value, 0x002000) == 1;

                CounterOverflowImpulseInA.Status = Bit(value, 0x000400) == 1;
                CounterOverflowImpulseInB.Status = Bit(value, 0x000200) == 1;
                CounterOverflowImpulseInC.Status = Bit(value, 0x000100) == 1;

                VoltageMonitorFrequency.Status = Bit(value, 0x000080) == 1;
                DataInStoragePhaseA.Status = Bit(value, 0x000040) == 1;
                DataInStoragePhaseB.Status = Bit(value, 0x000020) == 1;
                DataInStoragePhaseC.Status = Bit(value, 0x000010) == 1;

                SomePhaseConsumes.Status = Bit(value, 0x0008) == 1;

                NoPhaseConsumes.Status = Bit(value, 0x0001) == 1;

                // Runs only after every indicator above has been updated, and receives the same
                // raw value.
                DecodeOutputStatuses(value);
            }
        }

        /// <summary>
        /// Each indicator gets a display type, which is passed to StatusViewModel, and a caption
        /// looked up by key in the localized messages. For example, the seal uses
        /// SealSwitchClosedOpened and the counter type uses MasterSlave.
        /// </summary>
        public StatusByteViewModel()
        {
            SlaveCounter = new StatusViewModel(StatusViewModel.StatusType.MasterSlave) { Caption = Localization.LocalizableStrings.Messages["CounterType"] };
            FrequencySource = new StatusViewModel(StatusViewModel.StatusType.SupplyVoltageOutputFrequency) { Caption = Localization.LocalizableStrings.Messages["FrequencySource"] };
            Wink = new StatusViewModel(StatusViewModel.StatusType.OnOff) { Caption = Localization.LocalizableStrings.Messages["Wink"] };

            DayMonthSwitched = new StatusViewModel(StatusViewModel.StatusType.OnOff) { Caption = Localization.LocalizableStrings.Messages["DayNight"] };
            DayMonthSwitchTime = new StatusViewModel(StatusViewModel.StatusType.OnOff) { Caption = Localization.LocalizableStrings.Messages["DayNightSwitching"] };
            SealSwitch = new StatusViewModel(StatusViewModel.StatusType.SealSwitchClosedOpened) { Caption = Localization.LocalizableStrings.Messages["Seal"] };
            Address0Switch = new StatusViewModel(StatusViewModel.StatusType.OnOff) { Caption = Localization.LocalizableStrings.Messages["Address0"] };
            Address1Switch = new StatusViewModel(StatusViewModel.StatusType.OnOff) { Caption = Localization.LocalizableStrings.Messages["Address1"] };

            SwitchA = new StatusViewModel(StatusViewModel.StatusType.OnOff) { Caption = Localization.LocalizableStrings.Messages["SwitchA"] };
            SwitchB = new StatusViewModel(StatusViewModel.StatusType.OnOff) { Caption = Localization.LocalizableStrings.Messages["SwitchB"] };
            SwitchC = new StatusViewModel(StatusViewModel.StatusType.OnOff) { Caption = Localization.LocalizableStrings.Messages["SwitchC"] };

            VoltageMonitorPhaseCeA = new StatusViewModel(StatusViewModel.StatusType.VoltageMonitor) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitorPhaseA"] };
            VoltageMonitorPhaseCeB = new StatusViewModel(StatusViewModel.StatusType.VoltageMonitor) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitorPhaseB"] };
            VoltageMonitorPhaseCeC = new StatusViewModel(StatusViewModel.StatusType.VoltageMonitor) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitorPhaseC"] };

            VoltageMonitorPhaseAbA = new StatusViewModel(StatusViewModel.StatusType.VoltageMonitor) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitorPhaseA"] };
            VoltageMonitorPhaseDraveVio = new StatusViewModel(StatusViewModel.StatusType.VoltageMonitor) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitorPhaseB"] };
            VoltageMonitorPhaseAbC = new StatusViewModel(StatusViewModel.StatusType.VoltageMonitor) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitorPhaseC"] };

            VoltageMonitor15PctRangeA = new StatusViewModel(StatusViewModel.StatusType.InsideNotInside) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitor15PctRangePhaseA"] };
            VoltageMonitor15PctRangeB = new StatusViewModel(StatusViewModel.StatusType.InsideNotInside) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitor15PctRangePhaseB"] };
            VoltageMonitor15PctRangeC = new StatusViewModel(StatusViewModel.StatusType.InsideNotInside) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitor15PctRangePhaseC"] };

            VoltageMonitorOutOfRangeA = new StatusViewModel(StatusViewModel.StatusType.YesNo) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitorOutOfRangePhaseA"] };
            VoltageMonitorOutOfRangeB = new StatusViewModel(StatusViewModel.StatusType.YesNo) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitorOutOfRangePhaseB"] };
            VoltageMonitorOutOfRangeC = new StatusViewModel(StatusViewModel.StatusType.YesNo) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitorOutOfRangePhaseC"] };

            CounterOverflowImpulseInA = new StatusViewModel(StatusViewModel.StatusType.YesNo) { Caption = Localization.LocalizableStrings.Messages["CounterOverflowImpulseInPhaseA"] };
            CounterOverflowImpulseInB = new StatusViewModel(StatusViewModel.StatusType.YesNo) { Caption = Localization.LocalizableStrings.Messages["CounterOverflowImpulseInPhaseB"] };
            CounterOverflowImpulseInC = new StatusViewModel(StatusViewModel.StatusType.YesNo) { Caption = Localization.LocalizableStrings.Messages["CounterOverflowImpulseInPhaseC"] };

            VoltageMonitorFrequency = new StatusViewModel(StatusViewModel.StatusType.RangeMonitorNorth50HzSouth60Hz) { Caption = Localization.LocalizableStrings.Messages["VoltageMonitorFrequency"] };
            DataInStoragePhaseA = new StatusViewModel(StatusViewModel.StatusType.DataAvailableDataNotAvailable) { Caption = Localization.LocalizableStrings.Messages["DataInStoragePhaseA"] };
            DataInStoragePhaseB = new StatusViewModel(StatusViewModel.StatusType.DataAvailableDataNotAvailable) { Caption = Localization.LocalizableStrings.Messages["DataInStoragePhaseB"] };
            DataInStoragePhaseC = new StatusViewModel(StatusViewModel.StatusType.DataAvailableDataNotAvailable) { Caption = Localization.LocalizableStrings.Messages["DataInStoragePhaseC"] };

            SomePhaseConsumes = new StatusViewModel(StatusViewModel.StatusType.PhaseSequenceStatus) { Caption = Localization.LocalizableStrings.Messages["SomePhaseConsumes"] };

            NoPhaseConsumes = new StatusViewModel(StatusViewModel.StatusType.PhaseSequenceStatus) { Caption = Localization.LocalizableStrings.Messages["NoPhaseConsumes"] };

            // Called last, once every indicator property has been created.
            InitializeOutputStatuses();
        }

        /// <summary>
        /// Packing helper. True returns the mask itself and false returns 0, so ORing the results
        /// builds the word. For example, Bit(true, 0x0200) is 0x0200 and Bit(false, 0x0200) is 0.
        /// </summary>
        static int Bit(bool status, int mask)
        {
            return status ? mask : 0;
        }

        /// <summary>
        /// Unpacking helper. It returns 1 when any bit of the mask is set in value, and 0
        /// otherwise. For example, with value 0x0A00, Bit(0x0A00, 0x0200) is 1 and Bit(0x0A00,
        /// 0x0400) is 0. C# picks this overload over the bool one by the type of the first
        /// argument.
        /// </summary>
        static int Bit(int value, int bit)
        {
            return (value & bit) != 0 ? 1 : 0;
        }
    }
}
