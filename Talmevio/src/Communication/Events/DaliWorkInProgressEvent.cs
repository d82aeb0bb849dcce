/*
 * Prism event whose payload is one of the nested ResponseStatus values: work in progress, response
 * received, timeout or break.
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
            Break,
        }
    }
}
