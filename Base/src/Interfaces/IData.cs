/*
 * Declares a pair of untyped values exposed through read-only Read and Write getters.
 */
namespace lanleLor.Base.Interfaces
{
    public interface IData
    {
        dynamic Read { get; }
        dynamic Write { get; }
    }
}
