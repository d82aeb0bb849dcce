/*
 * Asks for a property to be read (no value) or written (a value), or for a ready operation to be
 * run. The communication controller turns a request without an operation into one through the
 * operation factories.
 */
namespace lanleLor.Base.Interfaces.Communication
{
    public interface IOperationRequest
    {
        string Name { get; }
        DeviceInfoProperty DeviceInfoProperty { get; }
        object Value { get; }
        IOperation Operation { get; }
        string DetailedInformation { get; set; }
    }
}
