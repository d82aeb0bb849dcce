/*
 * Holds four integer actuating values with change notification: a basic and an additional stage
 * for heating and for cooling. Every setter is public and raises PropertyChanged on each
 * assignment, even when the value is unchanged, so bound views refresh on every write. No range is
 * enforced, and any int is stored as given.
 */
using lanleLor.Base.ViewModels;

namespace Extension.Hvac.ViewModels.Properties
{
    public class HeatingCoolingActuatingValuesProperties : NotifyPropertyChanged
    {
        private int _heatingBasicStage;
        private int _heatingAdditionalStage;
        private int _coolingBasicStage;
        private int _coolingAdditionalStage;

        public int HeatingBasicStage
        {
            get { return _heatingBasicStage; }
            set
            {
                _heatingBasicStage = value;
                OnPropertyChanged(() => HeatingBasicStage);
            }
        }

        public int HeatingAdditionalStage
        {
            get { return _heatingAdditionalStage; }
            set
            {
                _heatingAdditionalStage = value;
                OnPropertyChanged(() => HeatingAdditionalStage);
            }
        }

        public int CoolingBasicStage
        {
            get { return _coolingBasicStage; }
            set
            {
                _coolingBasicStage = value;
                OnPropertyChanged(() => CoolingBasicStage);
            }
        }

        public int CoolingAdditionalStage
        {
            get { return _coolingAdditionalStage; }
            set
            {
                _coolingAdditionalStage = value;
                OnPropertyChanged(() => CoolingAdditionalStage);
            }
        }
    }
}
