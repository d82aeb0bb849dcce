namespace Extension.LightDevices.Events
{
    using Extension.DALI.Model;
    using lanleLor.Talmevio.Events;
    using Model;
    using static System.FormattableString;

    /// <summary>
    /// Emited when function status is read out
    /// </summary>
    public class FunctionStatusReadEventArgs : DataReceivedEventArgsBase
    {
        /// <summary>
        /// Gets the curent allocated functions
        /// </summary>
        public ControlFunction ControlFunction { get; }

        /// <summary>
        /// Gets the new functions status
        /// </summary>
        public AdditionalFunctionStatus Status { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="FunctionStatusReadEventArgs"/> class
        /// </summary>
        /// <param name="channel">The number of the output</param>
        /// <param name="controlFuntion">The allocated control function</param>
        /// <param name="status">Whether the function is active</param>
        public FunctionStatusReadEventArgs(byte channel, ControlFunction controlFuntion, bool status) : base(channel)
        {
            ControlFunction = controlFuntion;
            Status = status ? AdditionalFunctionStatus.FunctionActiveAndMixingStarted : AdditionalFunctionStatus.NoFunction;
        }
    }
}
