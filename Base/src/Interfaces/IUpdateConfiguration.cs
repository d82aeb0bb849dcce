/*
 * Where updates are downloaded from.
 */
namespace lanleLor.Base.Interfaces
{
    public interface IUpdateConfiguration
    {
        string SourceLocation { get; }
    }
}
