/*
 * The message log of a unicast dialog: results and check messages with their levels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class UnicastLogViewModel : ViewModelBase
    {
        public ObservableCollection<MessageWithLevel> Messages { get; } = new ObservableCollection<MessageWithLevel>();

        public void Add(IEnumerable<MessageWithLevel> messages)
        {
            // Appends in the given order; each message raises its own collection change.
            foreach (var message in messages)
            {
                Messages.Add(message);
            }
        }

        public void Remove(Func<MessageWithLevel, bool> predicate)
        {
            // The matches are copied to an array first, because removing from Messages while a
            // live Where enumerates it would throw.
            foreach (var message in Messages.Where(predicate).ToArray())
            {
                Messages.Remove(message);
            }
        }

        public bool CheckIfThereAreMessages(MessageLevel messageLevel)
        {
            // True only if some message has exactly this level; an empty log gives false.
            return Messages.Any(m => m.MessageLevel == messageLevel);
        }
    }
}
