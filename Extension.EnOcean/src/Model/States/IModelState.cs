/*
 * Start-up state contract: Next takes a changed property name and value and returns the resulting
 * state.
 */
namespace lanleLor.EnOcean.Model.States
{
    using System.Linq.Expressions;

    public interface IModelState
    {
        IModel Model { get; }

        IModelState Next(string propertyName, object value);

        string Description { get; }
    }
}
