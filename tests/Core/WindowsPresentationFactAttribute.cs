/*
 * A test that needs PresentationCore (e.g. Visibility): skipped where that assembly cannot be
 * loaded (Mono), run on .NET Framework.
 */
using System;
using Xunit;

namespace Tests.Core
{
	public sealed class WindowsPresentationFactAttribute : FactAttribute
	{
		public WindowsPresentationFactAttribute()
		{
			if (Type.GetType("System.Windows.Visibility, PresentationCore, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") == null)
			{
				Skip = "Needs PresentationCore, which this runtime does not have.";
			}
		}
	}
}
