/*
 * Input kinds numbered 0 to 8 by declaration order, with Disabled as 0. Inserting a member shifts
 * every value after it.
 */
namespace Extension.Hvac.Model
{
    public enum InputType
    {
        Disabled,

        Rcu,

        WindowContact,

        DewPoint,

        LevelSensor,

        Temperature,

        SwitchSensor,

        BinaryInput,

        TemperatureFromExternalSource,
    }
}
