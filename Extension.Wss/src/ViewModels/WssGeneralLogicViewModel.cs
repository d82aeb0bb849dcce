/*
 * Holds four logic status values for display. Each setter raises a property-changed notification
 * under its own name whenever it is set, even if the value is unchanged.
 */
using lanleLor.Base;
using lanleLor.Wss.Model;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Wss.ViewModels
{
    public class WssGeneralLogicViewModel : WssViewModelBase
    {
        public WssGeneralLogicViewModel(IWssDevice model)
            : base(model)
        {
        }

        /// <summary>
        /// The string given to OnPropertyChanged must match the property name exactly, or bound
        /// views will not update.
        /// </summary>
        private Status _logic1;
        public Status Logic1
        {
            get { return _logic1; }
            set { _logic1 = value; OnPropertyChanged("Logic1"); }
        }

        private Status _logic2;
        public Status Logic2
        {
            get { return _logic2; }
            set { _logic2 = value; OnPropertyChanged("Logic2"); }
        }

        private Status _logic3;
        public Status Logic3
        {
            get { return _logic3; }
            set { _logic3 = value; OnPropertyChanged("Logic3"); }
        }

        private Status _logic4;
        public Status Logic4
        {
            get { return _logic4; }
            set { _logic4 = value; OnPropertyChanged("Logic4"); }
        }
    }
}
