/*
 * Base for the scene view models: it holds the data extension and connection controller for
 * subclasses, and exposes the selected scene, whose setter writes the scene call.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace lanleLor.Lanvaza.ViewModels
{
    public abstract class LanvazaScenesViewModelBase : ViewModelBase
    {
        #region Private Fields

        private int _selectedScene;
        protected DataExtension _dataExtension;
        protected IConnectionController ConnectionController;

        #endregion

        #region Constructors

        protected LanvazaScenesViewModelBase(DataExtension dataExtension, IConnectionController connectionController)
        {
            _dataExtension = dataExtension;
            ConnectionController = connectionController;
        }

        #endregion

        #region Public Properties

        public IData Data
        {
            get { return _dataExtension.Data; }
        }

        public int SelectedScene
        {
            get { return _selectedScene; }
            set
            {
                _selectedScene = value;
                OnPropertyChanged(() => SelectedScene);
                // Scenes are 1-based here but written 0-based, so selecting scene 3 writes
                // CallScene 2. The write happens on every set, even when the value is unchanged.
                _dataExtension.Data.Write.CallScene = value - 1;
            }
        }

        #endregion
    }
}
