/*
 * Half of the 16 groups that one gateway request covers; the value is the first group index.
 */
namespace Extension.DALI.Model
{
    public enum GroupsSegment : byte
    {
        Lower = 0,
        Upper = 8
    }
}
