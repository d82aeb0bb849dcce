/*
 * Shared base for start-up states: it holds the owning model, which subclasses use to schedule
 * reads and switch CurrentState, and a description that raises a change notification whenever a
 * subclass sets it.
 */
namespace lanleLor.EnOcean.Model.States
{
    using System.ComponentModel;
    using System.Linq.Expressions;

    using lanleLor.Base.ViewModels;

    public abstract class ModelStateBase: NotifyPropertyChanged, IModelState
    {
        private string _description;

        protected ModelStateBase(IModel model)
        {
            this.Model = model;
        }

        public IModel Model { get; protected internal set; }

        public string Description
        {
            get
            {
                return _description;
            }

            protected set
            {
                _description = value;
                OnPropertyChanged(() => Description);
            }
        }

        public abstract IModelState Next(string propertyName, object value);
    }
}
