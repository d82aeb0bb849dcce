/*
 * Operating modes; Status stores one as the byte at index 1.
 */
namespace Extension.Lorvivia.Model
{
    public enum OperationMode
    {
        Automatic = 0,
        Heating = 1,
        Cooling = 2,
        Fan = 3,
        Dry = 4
    }
}
