/*
 * Configures the response-time handler for read commands with a fixed value and the ReadCommand
 * analyzer.
 */
using Extension.DALI.Services;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Utils;

namespace lanleLor.Talmevio.Communication
{
    /// <summary>
    /// Adds nothing beyond the base arguments; to change the fixed 2000 or the analyzer, edit the
    /// base call below.
    /// </summary>
    public class ReadTimeoutManagerViewModel : ResponseTimeHandler
    {
        /// <summary>
        /// Initializes a new instance of the ReadTimeoutManagerViewModel class.
        /// </summary>
        /// <param name="executionTraceLogger">Execution trace logger.</param>
        /// <param name="responseDispatcher">Generates responses for the class events.</param>
        public ReadTimeoutManagerViewModel(IExecutionTraceLogger executionTraceLogger, ResponseDispatcher responseDispatcher)
            : base(executionTraceLogger, responseDispatcher, 2000, FormatterDataGenerator.ReadCommand.Analyzer)
        {
            // No instantiation needed.
        }
    }
}
