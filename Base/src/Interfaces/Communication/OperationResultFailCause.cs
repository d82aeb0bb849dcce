/*
 * Why an operation result failed, where the device says so.
 */
namespace lanleLor.Base.Interfaces.Communication
{
    public enum OperationResultFailCause
    {
        None,
        Management,
        HardwareAssertion,
        DaliCommandUnknown,
        DeviceBusy
    }
}
