/*
 * Asks the help panel to show the given help page.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class HelpChangeEvent : CompositePresentationEvent<Uri>
	{
	}
}
