/*
 * Event arguments that carry one value of any type, set once in the constructor and read through
 * Data.
 */
namespace lanleLor.AnalogDevice.EventArgs
{
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T data)
        {
            Data = data;
        }

        /// <summary>
        /// Returns event data.
        /// </summary>
        public T Data { get; private set; }
    }
}
