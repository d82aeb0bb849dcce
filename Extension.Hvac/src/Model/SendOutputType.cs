/*
 * Bit values for when a state is sent: on change 1, cyclic 2, on request 4.
 */
namespace Extension.Hvac.Model
{
    public enum SendOutputType
    {
        SendOnChange = 1,

        SendCyclic = 2,

        SendOnRequest = 4,

        /// <summary>
        /// Combinations: 4|1 = 5, and 4|1|2 = 7.
        /// </summary>
        SendOnRequestAndChange = SendOnRequest | SendOnChange,

        SendOnRequestAndChangeCyclic = SendOnRequest | SendOnChange | SendCyclic
    }
}
