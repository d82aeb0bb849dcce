/*
 * Resets telegram counters by writing zero values through a shared dictionary and a write command.
 * The caller supplies the dictionary, which maps property names to the values to write. Each call
 * stores the value under the name and then runs the command with that name as its parameter.
 */
using System.Collections.Generic;
using System.Windows.Input;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Svs.Communication
{
    public class SvsCommandsManager : ICommandsManager
    {
        private readonly IDictionary<string, object> _write;
        private readonly ICommand _writeCommand;

        public SvsCommandsManager(IDictionary<string, object> write, ICommand writeCommand)
        {
            _write = write;
            _writeCommand = writeCommand;
        }

        private void Execute(string property, object command)
        {
            if (!_write.ContainsKey(property))
            {
                _write.Add(property, null);
            }
            _write[property] = command;
            _writeCommand.Execute(property);
        }

        /// <summary>
        /// Adds the key with null if it is missing but keeps any stored value, so the command
        /// writes whatever the dictionary already holds.
        /// </summary>
        public void Execute(string property)
        {
            if (!_write.ContainsKey(property))
            {
                _write.Add(property, null);
            }

            _writeCommand.Execute(property);
        }

        public void ResetAllCounters()
        {
            // Each of the four keys gets a two-element uint array of zeros.
            Execute("CounterValues12Write", new uint[2]);
            Execute("CounterValues34Write", new uint[2]);
            Execute("CounterValues56Write", new uint[2]);
            Execute("CounterValues78Write", new uint[2]);
        }

        public void ResetCounter(SvsConsts.SvsTelegramTypes id)
        {
            // The key is built from the enum's numeric value: an id with value 3 writes 0u under
            // CounterValues3.
            Execute("CounterValues" + ((int)id).ToString(), 0u);
        }
    }
}
