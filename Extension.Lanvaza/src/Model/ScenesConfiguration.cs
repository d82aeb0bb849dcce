/*
 * Turns scene flag bytes into a sorted list of enabled scene numbers, counting scenes from 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Lanvaza.Model
{
	public class ScenesConfiguration
	{
		public byte Channel { get; }

		public IEnumerable<byte> EnabledScenes => _enabledScenes;

		private readonly List<byte> _enabledScenes = new List<byte>();

		public ScenesConfiguration(byte channel, IEnumerable<byte> rawData)
		{
			Channel = channel;
			// BitArray numbers bits from the lowest bit of the first byte, so bytes 7 0 0 0 0 0 0
			// 128 enable scenes 1, 2, 3 and 64.
			FillScenesList(new BitArray(rawData.ToArray()));
		}

		private void FillScenesList(BitArray sceneConfiguration)
		{
			var sceneNumber = 0;
			foreach (bool active in sceneConfiguration)
			{
				if (active)
				{
					_enabledScenes.Add((byte)(sceneNumber + 1));
				}

				sceneNumber++;
			}
		}

		public override string ToString()
		{
			// For that example this gives "Channel: 0, Scenes: 1,2,3,64".
			return $"Channel: {Channel}, Scenes: {string.Join(",", _enabledScenes)}";
		}
	}
}
