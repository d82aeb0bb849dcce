/*
 * Load types whose member names double as resource keys in LoadTypeExtension.
 */
namespace Extension.Uds.Model
{
	public enum LoadType
	{
		AutoDetect,
		Led,
		LedAndRcLoad,
		Tungsten,
		InductiveLoad,
		Reserved
	}
}
