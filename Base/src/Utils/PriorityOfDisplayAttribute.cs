/*
 * Orders classes where several are shown side by side (e.g. connection type tabs): lower first.
 */
using System;

namespace lanleLor.Utils
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PriorityOfDisplayAttribute : Attribute
    {
        public int Priority { get; }

        public PriorityOfDisplayAttribute(int priority)
        {
            Priority = priority;
        }
    }
}
