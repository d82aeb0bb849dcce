/*
 * Numbers the kinds of binary block, starting at 0x01, so the following members take 2 through 5.
 */
namespace Extension.Elvotix.Communication
{
    public enum BinaryBlockId
    {
        GenericDescriptionOfTheDevice = 0x01,
        GenericDescriptionOfTheApplication,
        StatisticalInformation,
        ErrorMemory,
        ParameterValues,
    }
}
