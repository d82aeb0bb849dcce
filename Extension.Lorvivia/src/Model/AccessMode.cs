/*
 * Two access levels, numbered from 1 rather than from 0.
 */
namespace Extension.Lorvivia.Model
{
    public enum AccessMode
    {
        ReadOnly = 1,
        ReadWrite = 2
    }
}
