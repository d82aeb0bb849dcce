/*
 * Prism event whose payload is a GroupChangedEventArgs holding two DALI group view models, Group
 * and LastGroup, both fixed at construction. The event and its argument class are internal to the
 * assembly.
 */
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Events
{
    class DaliGroupChangedEvent : CompositePresentationEvent<GroupChangedEventArgs>
    {
    }

    class GroupChangedEventArgs
    {
        public DaliGroupViewModel Group { get; private set; }
        public DaliGroupViewModel LastGroup { get; private set; }

        internal GroupChangedEventArgs(DaliGroupViewModel group, DaliGroupViewModel lastGroup)
        {
            Group = group;
            LastGroup = lastGroup;
        }
    }
}
