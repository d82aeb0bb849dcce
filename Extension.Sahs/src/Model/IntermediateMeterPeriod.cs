/* One of the intermediate meter's last periods: its number, start, duration and energy (kWh). */
namespace Extension.Elvotix.Model
{
    public class IntermediateMeterPeriod
    {
        public IntermediateMeterPeriod(int number, string startDate, string duration, string energy)
        {
            Number = number;
            StartDate = startDate;
            Duration = duration;
            Energy = energy;
        }

        public int Number { get; }

        public string StartDate { get; }

        public string Duration { get; }

        public string Energy { get; }
    }
}
