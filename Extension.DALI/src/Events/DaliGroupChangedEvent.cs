/*
 * Defines a Prism composite event whose payload pairs a group view model with the previous one.
 */
using Extension.DALI.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.DALI.Events
{
    /// <summary>
    /// Has no members of its own; publishing and subscribing come entirely from the Prism base
    /// class.
    /// </summary>
    internal class DaliGroupChangedEvent : CompositePresentationEvent<GroupChangedEventArgs>
    {
    }

    internal class GroupChangedEventArgs
    {
        public GroupViewModel Group { get; }
        public GroupViewModel LastGroup { get; }

        public GroupChangedEventArgs(GroupViewModel group, GroupViewModel lastGroup)
        {
            Group = group;
            LastGroup = lastGroup;
        }
    }
}
