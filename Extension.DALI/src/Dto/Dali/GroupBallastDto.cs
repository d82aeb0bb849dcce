/*
 * A ballast inside a DALI group, as sent to the mobile companion program.
 */
namespace Dto.Dali
{
    public class GroupBallastDto
    {
        public int Index { get; set; }

        public string Name { get; set; }
    }
}
