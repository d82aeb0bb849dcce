/*
 * Contract for starting another program.
 */
using System.Diagnostics;

namespace lanleLor.Utils
{
    public interface IProcessRunner
    {
        Process Start(string fileName, string arguments);
    }
}
