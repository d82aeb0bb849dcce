/*
 * The range an editable value may take, both ends included.
 */
namespace lanleLor.GUI.ViewModels
{
    public class MinMax<T> where T : struct
    {
        public MinMax(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; }

        public T Max { get; }
    }
}
