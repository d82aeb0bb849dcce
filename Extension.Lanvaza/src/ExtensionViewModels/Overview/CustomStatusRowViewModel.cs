/*
 * A Status row that also records its AlarmType; the overview gives the three wind rows Wind, and
 * the rain and frost rows their own types.
 */
using lanleLor.Base;
using lanleLor.Lanvaza.Model;

namespace lanleLor.Lanvaza.ExtensionViewModels.Overview
{
    public class CustomStatusRowViewModel : RowViewModelBase<Status>
    {
        public AlarmType AlarmType { get; }

        public CustomStatusRowViewModel(RowId rowId, byte numberOfChannels, string header, AlarmType alarmType)
            : base(rowId, numberOfChannels, header)
        {
            AlarmType = alarmType;
        }
    }
}
