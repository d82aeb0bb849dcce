/*
 * Turns a count of five-minute units into "Xh Ymin" text, and both methods compute it the same
 * way. For example, 29 units gives 2h 25min.
 */
namespace Extension.DALI.Model
{
    public class DaliTimeCalculator
    {
        public const int NumberOf5MinutesChunksInHour = 12;

        public string CalculateAndRenderHoursOperation(int rawData)
        {
            int hours = rawData / NumberOf5MinutesChunksInHour;
            int minutes = (rawData - hours * NumberOf5MinutesChunksInHour) * 5;
            return $"{hours}h {minutes}min";
        }

        public string CalculateAndRenderBurnInTime(int rawData)
        {
            int hours = rawData / NumberOf5MinutesChunksInHour;
            int minutes = (rawData - hours * NumberOf5MinutesChunksInHour) * 5;
            return $"{hours}h {minutes}min";
        }
    }
}
