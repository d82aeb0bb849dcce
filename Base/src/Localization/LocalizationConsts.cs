/*
 * Cultures the program's texts are written for; any other culture falls back to "en-US".
 */
using System.Collections.Generic;

namespace lanleLor.Base.Localization
{
	public static class LocalizationConsts
	{
		public static readonly IReadOnlyCollection<string> SupportedLanguages = new[] { "en-US", "de-DE" };
	}
}
