// Stand-in for the KNX Falcon SDK (not served): the data type of a group object.
namespace Knx.Bus.Common
{
    /* Named by an alias in the program (IAaxModel); no value of it is used. */
    public enum ObjectDataType
    {
    }
}
