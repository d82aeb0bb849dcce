/*
 * Holds the data extension and connection controller for scene view models. Its SelectedScene
 * setter raises PropertyChanged and writes value - 1 to CallScene on every assignment, even of an
 * unchanged value. For example, scene 33 is written as 32.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace lanleLor.Lanvaza.ViewModels
{
    public abstract class LanvazaScenesViewModelBase : ViewModelBase
    {
        private int _selectedScene;
        protected DataExtension _dataExtension;
        protected IConnectionController ConnectionController;

        protected LanvazaScenesViewModelBase(DataExtension dataExtension, IConnectionController connectionController)
        {
            _dataExtension = dataExtension;
            ConnectionController = connectionController;
        }

        public IData Data { get { return _dataExtension.Data; } }

        public int SelectedScene
        {
            get { return _selectedScene; }
            set
            {
                _selectedScene = value;
                OnPropertyChanged(() => SelectedScene);
                ((dynamic)_dataExtension.Data.Write).CallScene = value - 1;
            }
        }
    }
}
