/*
 * Runs a device property's command by the property's name: what a plug-in's commands manager
 * hands to the properties reading progress, which executes a list of property names one by one.
 */
namespace lanleLor.Base.Interfaces.Communication
{
    public interface ICommandsManager
    {
        void Execute(string property);
    }
}
