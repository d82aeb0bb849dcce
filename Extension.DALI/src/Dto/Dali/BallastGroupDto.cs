/*
 * A DALI group seen from one ballast: whether the ballast is in it.
 */
namespace Dto.Dali
{
    public class BallastGroupDto
    {
        public string Name { get; set; }

        public int Index { get; set; }

        public bool IsInGroup { get; set; }
    }
}
