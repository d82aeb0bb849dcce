/*
 * Tracks one group on one output: the set of slave indexes it holds, plus the group's
 * configuration. The configuration starts as a default built from a zero configuration byte until
 * UpdateGroupConfiguration replaces it. A group counts as active while it holds any slave.
 */
using System.Collections.Generic;

using Extension.DALI.Model.Configuration;

namespace Extension.DALI.Devices
{
    public class DaliGroup
    {
        private readonly HashSet<byte> _slaves;

        public GroupConfiguration GroupConfiguration { get; internal set; }

        public byte Output { get; }

        public byte GroupIndex { get; }

        public bool IsActive => _slaves.Count > 0;

        public IEnumerable<byte> Slaves => _slaves;

        public DaliGroup(byte output, byte groupIndex)
        {
            Output = output;
            GroupIndex = groupIndex;
            GroupConfiguration = new GroupConfiguration(output, groupIndex, 0);
            _slaves = new HashSet<byte>();
        }

        public void UpdateGroupConfiguration(GroupConfiguration groupConfiguration)
        {
            GroupConfiguration = groupConfiguration;
        }

        public void AddSlave(byte slaveIndex)
        {
            _slaves.Add(slaveIndex);
        }

        public void RemoveSlave(byte slaveIndex)
        {
            _slaves.Remove(slaveIndex);
        }

        /// <summary>
        /// Clears first, so members missing from newMembers drop out, and duplicates collapse in
        /// the set; each int is narrowed to byte before it is stored.
        /// </summary>
        public void UpdateMembership(IEnumerable<int> newMembers)
        {
            _slaves.Clear();
            foreach (int newMember in newMembers)
            {
                _slaves.Add((byte) newMember);
            }
        }

        public override string ToString()
        {
            return
                $"Output: {Output}, GroupIndex: {GroupIndex}, IsActive: {IsActive}, Slaves: {string.Join(",", _slaves)}";
        }
    }
}
