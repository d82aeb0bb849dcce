/*
 * Lists the states of reading device properties, telling ordinary disconnects apart from
 * error-driven ones.
 */
namespace lanleLor.GUI.ViewModels
{
    public enum PropertiesReadingViewModelState
    {
        Reading,
        Error,
        Disconnecting,
        DisconnectingDueToError,
        DisconnectingDueToErrorWithCustomMessageToUser,
        Disconnected
    }
}
