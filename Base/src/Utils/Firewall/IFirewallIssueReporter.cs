/*
 * Tells the user once per search that the firewall may block the network traffic: after a socket
 * error, or as a hint when a search found nothing. Reset starts a new search.
 */
using System.Net.Sockets;

namespace lanleLor.Utils.Firewall
{
    public interface IFirewallIssueReporter
    {
        void Reset();

        void ReportFirewallProblem(SocketException exception);

        void ReportFirewallSuggestionInCaseOfNoDevicesDiscovered();
    }
}
