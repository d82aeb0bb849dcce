/*
 * Caches, per output channel, the lighting state learned from the bus: which ballast indexes are
 * enabled, groups and their member ballasts, ballast and group names, brightness levels and which
 * ballasts can do emergency operation. Receiver callbacks for names, levels, emergency and group
 * membership write into these tables, and query methods read them back for reports and for
 * planning bus reads. Reads are planned in packages: offset helpers round item indexes down to the
 * start of their package so each package is requested only once. Group membership changes raise
 * GroupsChanged so listeners can follow additions and removals. Only the enabled-slave table is
 * guarded by a signal; the name tables are concurrent dictionaries and the rest are plain
 * collections.
 */
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Extension.DALI.Services
{
	public class DaliItemsDataManager : IDaliItemsDataManager, IItemNamesRecevier, ILevelsReceiver, IEmergencyReceiver, IDisposable, IGroupListener
	{
		public event EventHandler<GroupAction> GroupsChanged;

		/// <summary>
		/// This AutoResetEvent starts signalled and serves as a lock. WaitOne takes it and Set
		/// releases it, so only one caller at a time reads or replaces the enabled-slave sets.
		/// Every WaitOne is paired with a Set in a finally block.
		/// </summary>
		private readonly System.Threading.AutoResetEvent _enabledSlavesMutex = new System.Threading.AutoResetEvent(true);

		/// <summary>
		/// Holds the groups of each channel. A group is dropped from here when a membership update
		/// leaves it with no members.
		/// </summary>
		private readonly Dictionary<byte, HashSet<Group>> _enabledGroups = new Dictionary<byte, HashSet<Group>>();
		private readonly Dictionary<byte, HashSet<byte>> _enabledSlaves = new Dictionary<byte, HashSet<byte>>();

		/// <summary>
		/// Holds the emergency-capable device indexes per channel. Each emergency response replaces
		/// the whole set for its channel.
		/// </summary>
		private readonly Dictionary<byte, HashSet<byte>> _emergencyDevices = new Dictionary<byte, HashSet<byte>>();

		/// <summary>
		/// Names are keyed by (channel, index). A key being present is what marks that item's name
		/// as already read.
		/// </summary>
		private readonly ConcurrentDictionary<Tuple<byte, byte>, string> _groupsNames = new ConcurrentDictionary<Tuple<byte, byte>, string>();
		private readonly ConcurrentDictionary<Tuple<byte, byte>, string> _slavesNames = new ConcurrentDictionary<Tuple<byte, byte>, string>();


		/// <summary>
		/// Holds the last known level per (channel, index). Levels are filled one package at a
		/// time, starting from an offset.
		/// </summary>
		private readonly Dictionary<Tuple<byte, byte>, byte> _slaveBrightness = new Dictionary<Tuple<byte, byte>, byte>();
		private readonly Dictionary<Tuple<byte, byte>, byte> _groupBrightness = new Dictionary<Tuple<byte, byte>, byte>();


		public bool TyrGetName(byte channel, byte index, GroupOrDevice type, out string name)
		{
			// Returns false with a null name when no name is stored yet for that channel and
			// index.
			return (type == GroupOrDevice.Device ? _slavesNames : _groupsNames).TryGetValue(new Tuple<byte, byte>(channel, index), out name);
		}

		public byte? GetBrightness(byte channel, byte itemNumber, GroupOrDevice groupOrDevice)
		{
			// Null means no level has been received for that item.
			return (groupOrDevice == GroupOrDevice.Device ? _slaveBrightness : _groupBrightness).TryGetValue(new Tuple<byte, byte>(channel, itemNumber),
				out var levels) ? (byte?)levels : null;
		}

		/// <summary>
		/// Integer division followed by multiplication rounds down to the start of the package. For
		/// example, item 17 with 7 items per package gives 17/7 = 2, then 2*7 = 14.
		/// </summary>
		public byte CalculateOffset(byte itemNumber, byte numberOfItemsInOnePackage)
		{
			return (byte)(itemNumber / numberOfItemsInOnePackage * numberOfItemsInOnePackage);
		}

		public IEnumerable<byte> GetEnabledSlaves(byte channel)
		{
			try
			{
				_enabledSlavesMutex.WaitOne();
				// The stored set is returned as it is. A channel that was never updated yields an
				// empty sequence.
				return _enabledSlaves.TryGetValue(channel, out var slaves) ? slaves : Enumerable.Empty<byte>();
			}
			finally
			{
				_enabledSlavesMutex.Set();
			}
		}

		public IEnumerable<byte> GetEnabledDevicesGrouppedInOffsets(byte channel, byte packageSize)
		{
			// Maps each enabled slave to the first index of its package, once per package. Slaves
			// 3, 9, 10 and 20 with a package size of 8 give 0, 1, 1, 2, then distinct 0, 1, 2,
			// then offsets 0, 8 and 16.
			return GetEnabledSlaves(channel)
				.Select(groupIndex => (byte)(groupIndex / packageSize))
				.Distinct()
				.Select(item => (byte)(item * packageSize));
		}

		/// <summary>
		/// Returns the enabled indexes minus those that already have a stored name for this
		/// channel. A channel with no enabled entry yields nothing, so names are only requested for
		/// items already marked enabled.
		/// </summary>
		private IEnumerable<byte> GetEnabledItemsWithNotReadName(byte channel, Dictionary<byte, HashSet<byte>> enabledItems, IDictionary<Tuple<byte, byte>, string> itemsNames)
		{
			if (!enabledItems.Any())
			{
				return Enumerable.Empty<byte>();
			}

			if (!enabledItems.ContainsKey(channel))
			{
				return Enumerable.Empty<byte>();
			}

			var itemsWithAlreadyReadNames = itemsNames.Where(kvp => kvp.Key.Item1 == channel)
													  .Select(kvp => kvp.Key.Item2);

			return enabledItems[channel].Except(itemsWithAlreadyReadNames);
		}

		private IEnumerable<byte> GetEnabledItemsWithNotReadName(byte channel, Dictionary<byte, HashSet<Group>> enabledItems, IDictionary<Tuple<byte, byte>, string> itemsNames)
		{
			if (!enabledItems.Any())
			{
				return Enumerable.Empty<byte>();
			}

			if (!enabledItems.ContainsKey(channel))
			{
				return Enumerable.Empty<byte>();
			}

			var itemsWithAlreadyReadNames = itemsNames.Where(kvp => kvp.Key.Item1 == channel)
													  .Select(kvp => kvp.Key.Item2);

			// The query is deferred, so names that arrive before enumeration are taken into
			// account. The stored name keys are scanned again for each group.
			return enabledItems[channel].Where(g => !itemsWithAlreadyReadNames.Contains(g.Number))
										.Select(g => g.Number);
		}

		public IEnumerable<byte> GetEnabledSlavesWithNotReadName(byte channel)
		{
			return GetEnabledItemsWithNotReadName(channel, _enabledSlaves, _slavesNames);
		}

		/// <summary>
		/// Turns a per-position flag list into the indexes whose flag is true, then replaces the
		/// channel's set. For example, true, false, true gives 0 and 2.
		/// </summary>
		public void UpdateEnabledSlaves(byte channel, IEnumerable<bool> enabledSlavesMatrix)
		{
			var slavesIndexes = new List<byte>();

			// The input is materialised once so that Count and ElementAt do not enumerate the
			// source again on every pass.
			enabledSlavesMatrix = enabledSlavesMatrix.ToArray();

			for (var i = 0; i < enabledSlavesMatrix.Count(); i++)
			{
				if (enabledSlavesMatrix.ElementAt(i))
				{
					slavesIndexes.Add((byte)i);
				}
				else
				{
					slavesIndexes.Remove((byte)i);
				}
			}

			UpdateEnabledSlaves(channel, slavesIndexes);
		}

		public void UpdateEnabledSlaves(byte channel, IEnumerable<byte> slavesIndexes)
		{
			try
			{
				_enabledSlavesMutex.WaitOne();

				if (_enabledSlaves.ContainsKey(channel))
				{
					// The whole set is replaced rather than merged, so a device missing from the
					// new list stops counting as enabled.
					_enabledSlaves[channel] = new HashSet<byte>(slavesIndexes);
				}
				else
				{
					_enabledSlaves.Add(channel, new HashSet<byte>(slavesIndexes));
				}

			}
			finally
			{
				_enabledSlavesMutex.Set();
			}
		}

		public IEnumerable<Group> GetEnabledGroups(byte channel)
		{
			return _enabledGroups.TryGetValue(channel, out var groups) ? groups : Enumerable.Empty<Group>();
		}

		/// <summary>
		/// Returns the first group in set order that contains the device. A device in several
		/// groups therefore reports only one of them.
		/// </summary>
		public bool CheckIfDeviceIsInGroup(byte channel, byte deviceIndex, out Group groupWithDevice)
		{
			groupWithDevice = null;

			if (_enabledGroups.TryGetValue(channel, out var groups))
			{
				foreach (var group in groups)
				{
					if (group.Slaves.Contains(deviceIndex))
					{
						groupWithDevice = group;
						return true;
					}
				}
			}

			return false;
		}

		public IEnumerable<byte> GetDevicesInGroup(byte channel, byte groupIndex)
		{
			if (_enabledGroups.TryGetValue(channel, out var groups))
			{
				var groupWithDevices = groups.FirstOrDefault(g => g.Number == groupIndex);

				if (groupWithDevices != null)
				{
					return groupWithDevices.Slaves;
				}
			}

			return Enumerable.Empty<byte>();
		}

		public bool CheckIfDeviceHasEmergencyCapabilities(byte channel, byte deviceIndex)
		{
			return _emergencyDevices.TryGetValue(channel, out var emergencyDevices) && emergencyDevices.Contains(deviceIndex);
		}

		public IEnumerable<byte> GetEnabledGroupsGrouppedInOffsets(byte channel, byte packageSize)
		{
			return GetEnabledGroups(channel)
				.Select(group => (byte)(group.Number / packageSize))
				.Distinct()
				.Select(item => (byte)(item * packageSize));
		}

		public IEnumerable<byte> GetEnabledGroupsWithNotReadName(byte channel)
		{
			return GetEnabledItemsWithNotReadName(channel, _enabledGroups, _groupsNames);
		}

		/// <summary>
		/// An empty list deletes the group and raises GroupRemoved with 255 as the device number.
		/// An unknown group is created and raises NewGroupAdded. A known group just gains the
		/// slaves, with no event raised.
		/// </summary>
		public void UpdateSlavesInGroup(byte channel, byte groupNumber, IEnumerable<byte> slaves)
		{
			// The list is materialised because it is tested with Any and then handed to the group.
			slaves = slaves.ToArray();

			if (!_enabledGroups.ContainsKey(channel))
			{
				_enabledGroups.Add(channel, new HashSet<Group>());
			}

			if (!slaves.Any())
			{
				_enabledGroups[channel].RemoveWhere(g => g.Number == groupNumber);

				GroupsChanged?.Invoke(this, new GroupAction(channel, 255, groupNumber,
					GroupActionType.GroupRemoved));

				return;
			}

			var enabledGroup = _enabledGroups[channel].FirstOrDefault(g => g.Number == groupNumber);

			if (enabledGroup == null)
			{
				_enabledGroups[channel]
					.Add(new Group(channel, groupNumber, slaves));

				GroupsChanged?.Invoke(this, new GroupAction(channel, 255, groupNumber,
					GroupActionType.NewGroupAdded));
			}
			else
			{
				enabledGroup.AddSlaves(slaves);
			}
		}

		public IEnumerable<byte> GroupIndexesIntoReadPackages(IEnumerable<byte> indexes)
		{
			// The package size is fixed at 7 whatever the caller uses elsewhere. Indexes 2, 8 and
			// 13 give packages 0, 1, 1, hence offsets 0 and 7.
			var nuberOfItemsInOnePackageRead = 7;

			Func<byte, byte> calculateGroupOffset = v => (byte)(v / nuberOfItemsInOnePackageRead);

			return indexes.Select(v => calculateGroupOffset(v)).Distinct().Select(v => (byte)(v * nuberOfItemsInOnePackageRead));
		}

		public void SetGroupName(byte channel, int group, string name)
		{
			// The int index is cast to a byte for the key. An existing name is overwritten,
			// otherwise a new one is added.
			var key = new Tuple<byte, byte>(channel, (byte)group);

			if (_groupsNames.TryGetValue(key, out _))
			{
				_groupsNames[key] = name;
			}
			else
			{
				_groupsNames.TryAdd(key, name);
			}
		}

		public void SetSlaveName(byte channel, int slave, string name)
		{
			var key = new Tuple<byte, byte>(channel, (byte)slave);

			if (_slavesNames.TryGetValue(key, out _))
			{
				_slavesNames[key] = name;
			}
			else
			{
				_slavesNames.TryAdd(key, name);
			}
		}

		/// <summary>
		/// For a group not seen before, UpdateSlavesInGroup raises NewGroupAdded before
		/// DeviceAddedToGroup is raised here. Listeners therefore see the group before the
		/// membership.
		/// </summary>
		public void OnAddedToGroup(byte channel, byte deviceNumber, byte groupNumber)
		{
			UpdateSlavesInGroup(channel, groupNumber, new[] { deviceNumber });

			GroupsChanged?.Invoke(this, new GroupAction(channel, deviceNumber, groupNumber, GroupActionType.DeviceAddedToGroup));
		}

		public void OnRemovedFromGroup(byte channel, byte deviceNumber, byte groupNumber)
		{
			if (!_enabledGroups.TryGetValue(channel, out var channelGroups))
			{
				return;
			}

			var groupFound = channelGroups.FirstOrDefault(g => g.Number == groupNumber);

			if (groupFound == null)
			{
				return;
			}

			// DeviceRemovedFromGroup is raised first. Only when the last member leaves is the
			// group dropped and GroupRemoved raised as well.
			groupFound.RemoveSlave(deviceNumber);

			GroupsChanged?.Invoke(this, new GroupAction(channel, deviceNumber, groupNumber, GroupActionType.DeviceRemovedFromGroup));

			if (groupFound.Slaves.Any())
			{
				return;
			}

			_enabledGroups[channel].Remove(groupFound);

			GroupsChanged?.Invoke(this, new GroupAction(channel, deviceNumber, groupNumber, GroupActionType.GroupRemoved));
		}

		/// <summary>
		/// The levels belong to consecutive items starting at offset. For example, offset 14 with
		/// three levels writes keys 14, 15 and 16, and each int level is cast to a byte.
		/// </summary>
		public void SetGroupLevels(byte channel, IEnumerable<int> levels, int offset)
		{
			foreach (var level in levels)
			{
				var key = new Tuple<byte, byte>(channel, (byte)offset++);

				if (_groupBrightness.ContainsKey(key))
				{
					_groupBrightness[key] = (byte)level;
				}
				else
				{
					_groupBrightness.Add(key, (byte)level);
				}
			}
		}

		public void SetSlavesLevels(byte channel, IEnumerable<int> levels, int offset)
		{
			foreach (var level in levels)
			{
				var key = new Tuple<byte, byte>(channel, (byte)offset++);

				if (_slaveBrightness.ContainsKey(key))
				{
					_slaveBrightness[key] = (byte)level;
				}
				else
				{
					_slaveBrightness.Add(key, (byte)level);
				}
			}
		}

		public void Dispose()
		{
			_enabledSlaves.Clear();
			_enabledGroups.Clear();

			_groupsNames.Clear();
			_slavesNames.Clear();

			_slaveBrightness.Clear();
			_groupBrightness.Clear();

			_enabledSlavesMutex.Dispose();
		}

		/// <summary>
		/// The channel's set is replaced with the response's device ids, so devices absent from the
		/// latest response lose their emergency flag.
		/// </summary>
		public void OnEmergencyCapable(Response emergencyCapableResponse)
		{
			_emergencyDevices[emergencyCapableResponse.Channel] = new HashSet<byte>(emergencyCapableResponse.UsedDeviceIds.Select(i => (byte)i));
		}

		public void OnConvertersEnabled(Response converterEnabledResponse)
		{
		}

		public void OnEmergencyLevels(byte channel, byte offset, byte[] levels)
		{
		}

		public void OnEmergencyScheduleTimmings(EmergencyScheduleTimmings emergencyScheduleTimmings)
		{
		}
	}
}
