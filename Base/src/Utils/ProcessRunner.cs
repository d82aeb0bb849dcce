/*
 * Starts another program with the given arguments.
 */
using System.Diagnostics;

namespace lanleLor.Utils
{
    public class ProcessRunner : IProcessRunner
    {
        public Process Start(string fileName, string arguments)
        {
            return Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false });
        }
    }
}
