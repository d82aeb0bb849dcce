/* Service ids of the universal digital channel (reading values) and the general purpose (writing) requests. */
namespace Extension.Elvotix.Communication
{
    public enum FunctionGroup : byte
    {
        UniversalDigitalChannel = 1,
        GeneralPurpose = 8
    }
}
