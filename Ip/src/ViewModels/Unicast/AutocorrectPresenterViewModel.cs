/*
 * The dialog that lists what the check of a unicast group found and repairs the group on request:
 * every reachable member gets the addresses of all others; the results are added to the log.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Ip.IPRS30;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class AutocorrectPresenterViewModel : UnicastResultsPresenterViewModel
    {
        private readonly IUnicastGroupManager _unicastGroupManager;
        private readonly UnicastGroup _unicastGroup;

        public AutocorrectPresenterViewModel(IEventAggregator eventAggregator, IEnumerable<MessageWithLevel> checkResults, IUnicastGroupManager unicastGroupManager, UnicastGroup unicastGroup)
            : base(eventAggregator)
        {
            _unicastGroupManager = unicastGroupManager;
            _unicastGroup = unicastGroup;
            UnicastLogViewModel.Add(checkResults);
        }

        public void Autocorrect()
        {
            UnicastLogViewModel.Add(_unicastGroup.Repair().Select(r => new MessageWithLevel
            {
                Message = string.Format("UnicastTableAssignmentResult".Localized(), r.Item1.IPAddress, r.Item2),
                MessageLevel = GetMessageLevel(r.Item2)
            }));
        }
    }
}
