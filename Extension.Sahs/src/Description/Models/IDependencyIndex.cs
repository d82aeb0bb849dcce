/*
 * Exposes a readable and writable dependency index held as a string.
 */
namespace Extension.Elvotix.Description.Models
{
    public interface IDependencyIndex
    {
        string DependencyIndex { get; set; }
    }
}
