/*
 * Payload for DaliGroupChangedEvent: the current group view model and the previous one, both set
 * once in the constructor.
 */
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.Communication.Events
{
    internal class GroupChangedEventArgs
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
