/*
 * Numeric object codes in which each switch aliases its meter, e.g. SwitchA equals MeterA (7).
 */
namespace lanleLor.Quasator.Model
{
    public enum CommunicationObject
    {
        //A
        Reset = 5,
        MeterA = 7,
        SwitchA = MeterA,

        //B
        MeterB = 8,
        SwitchB = MeterB,

        //C
        MeterC = 9,
        SwitchC = MeterC
    }
}
