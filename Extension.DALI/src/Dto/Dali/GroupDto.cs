/*
 * One DALI group with its ballasts, as sent to the mobile companion program.
 */
using System.Collections.Generic;

namespace Dto.Dali
{
    public class GroupDto
    {
        public string Name { get; set; }

        public int Index { get; set; }

        public bool HasBallasts { get; set; }

        public List<GroupBallastDto> Ballasts { get; set; } = new List<GroupBallastDto>();
    }
}
