/*
 * A placeholder scene configuration with channel 0xFF and no enabled scenes.
 */
using System.Linq;

namespace lanleLor.Lanvaza.Model
{
	internal class UnavailableSceneConfiguration : ScenesConfiguration
	{
		public UnavailableSceneConfiguration() : base(0xff, Enumerable.Empty<byte>())
		{
		}
	}
}
