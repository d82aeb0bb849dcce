/*
 * Base for every logic tab entry. It fixes the device, logic type and item number at construction,
 * builds the caption, and holds a Result status that raises change notification when set.
 */
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels
{
    public abstract class LogicItemViewModel : ViewModelBase
    {
        public SasDevice Device { get; }

        public LogicType LogicType { get; }

        public int LogicItemNumber { get; }

        private Status _result;

        /// <summary>
        /// The caption shows the item number plus one, so item 0 appears as number 1, followed by
        /// the rendered logic type.
        /// </summary>
        protected LogicItemViewModel(SasDevice device, LogicType logicType, int logicItemNumber)
        {
            Caption =
                $"{LocalizableStrings.Messages["Logic"]}/{LocalizableStrings.Messages["Threshold"]} {logicItemNumber + 1}: {logicType.Render()}";
            Device = device;
            LogicType = logicType;
            LogicItemNumber = logicItemNumber;
        }

        /// <summary>
        /// Does nothing by default. Subclasses override it to load their status when selected.
        /// </summary>
        public virtual void InitializeStates(bool entered)
        {
        }

        public Status Result
        {
            get => _result;
            set
            {
                _result = value;
                OnPropertyChanged(nameof(Result));
            }
        }
    }
}
