/*
 * Final start-up state with an empty description; it ignores every property change and returns
 * itself.
 */
namespace lanleLor.EnOcean.Model.States
{
    using System;

    public class ModelInitializedState : ModelStateBase
    {
        public ModelInitializedState(IModel model)
            : base(model)
        {
            Description = String.Empty;
        }

        public override IModelState Next(string propertyName, object value)
        {
            return this;
        }
    }
}
