/*
 * Tells the user (error event) once per search that the firewall may block the discovery: after a
 * socket error, or when the search found no device.
 */
using System.Net.Sockets;
using lanleLor.Base.Events;
using lanleLor.Base.Logger;
using lanleLor.Utils.Firewall;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Ip.Utils
{
    public class FirewallIssueReporter : IFirewallIssueReporter
    {
        private readonly IEventAggregator _eventAggregator;
        private bool _reported;

        public FirewallIssueReporter(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Reset()
        {
            _reported = false;
        }

        public void ReportFirewallProblem(SocketException exception)
        {
            Logger.GetLogger().LogError(exception, "Network error during the IP discovery");
            Report(string.Format("FirewallProblem".Localized(), exception.Message));
        }

        public void ReportFirewallSuggestionInCaseOfNoDevicesDiscovered()
        {
            Report("NoIpDevicesFoundFirewallSuggestion".Localized());
        }

        private void Report(string message)
        {
            if (_reported)
            {
                return;
            }
            _reported = true;
            _eventAggregator.GetEvent<ShowErrorEvent>().Publish(message);
        }
    }
}
