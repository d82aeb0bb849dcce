/*
 * Marks a method as the handler for one Command value, which can be read back through the Command
 * property.
 */
using System;
using Extension.DALI.Communication;

namespace Extension.DALI.Attributes
{
    /// <summary>
    /// Only methods can carry it, and because AllowMultiple is left at its default, a method can
    /// carry it only once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandHandlerAttribute : Attribute
    {
        public Command Command { get; private set; }

        public CommandHandlerAttribute(Command command)
        {
            Command = command;
        }
    }
}
