/*
 * One ballast of an output, as sent to the mobile companion program.
 */
namespace Dto.Dali
{
    public class DaliBallastDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool BallastFailure { get; set; }

        public bool IsEmergencyLight { get; set; }

        public bool BallastFound { get; set; }

        public bool IsInGroup { get; set; }

        public string GroupName { get; set; }

        public bool AddressIsLocked { get; set; }

        public bool IsSingleBallast { get; set; }
    }
}
