/*
 * Prism event that passes a single bool to its subscribers.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
    public class UpdateButtonEnabledEvent : CompositePresentationEvent<bool>
    {
        
    }
}
