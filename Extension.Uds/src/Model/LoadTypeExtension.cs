/*
 * Renders a load type as localized text keyed by its member name, and returns the plain name if
 * the lookup throws.
 */
using Extension.Uds.Localization;

namespace Extension.Uds.Model
{
	public static class LoadTypeExtension
	{
		public static string Render(this LoadType loadType)
		{
			try
			{
				return LocalizableStrings.Messages[loadType.ToString()].ToString();
			}
			catch
			{
				return loadType.ToString();
			}
		}
	}
}
