/*
 * Prism event carrying one of four statuses: work in progress, received response, timeout or
 * break.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Events
{
    public class DaliWorkInProgressEvent : CompositePresentationEvent<DaliWorkInProgressEvent.ResponseStatus>
    {
        public enum ResponseStatus
        {
            WorkInProgress,
            ReceivedResponce,
            Timeout,
            Break
        }
    }
}
