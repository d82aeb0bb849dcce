/*
 * Control signal kinds: PWM is 0 and open/close is 1.
 */
namespace lanleLor.Fca.ViewModels.Valves
{
    public enum ThermoelectricValeControlValueType
    {
        PwmSignal = 0,
        OpenCloseSignal = 1
    }
}
