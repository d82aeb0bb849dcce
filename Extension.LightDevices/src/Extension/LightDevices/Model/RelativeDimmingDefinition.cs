using System.Collections.Generic;
using Extension.DALI.Localization;

namespace Extension.LightDevices.Model
{
	/// <summary>
	/// Represent single item used for relative brightness settings
	/// </summary>
	public class RelativeDimmingDefinition
	{
		/// <summary>
		/// Name representing the value that should be sent to device.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Command value
		/// </summary>
		public byte Command { get; }

		/// <summary>
		/// Initiate new instance of <see cref="RelativeDimmingDefinition"/>
		/// </summary>
		/// <param name="name">Name representing the value that should be sent to device.</param>
		/// <param name="command">Command</param>
		public RelativeDimmingDefinition(string name, byte command)
		{
			Name = name;
			Command = command;
		}

		/// <summary>
		/// Create all available values for relative brightness value
		/// </summary>
		/// <returns>Collection of relative brightness items.</returns>
		public static IEnumerable<RelativeDimmingDefinition> CreateAll()
		{
			var up = (string)Extension.DALI.Localization.LocalizableStrings.Messages["UpPattern"];
			var down = (string)Extension.DALI.Localization.LocalizableStrings.Messages["DownPattern"];
			var stop = (string)Extension.DALI.Localization.LocalizableStrings.Messages["Stop"];

			yield return new RelativeDimmingDefinition(string.Format(up, "100%"), 9);
			yield return new RelativeDimmingDefinition(string.Format(up, "50%"), 10);
			yield return new RelativeDimmingDefinition(string.Format(up, "25%"), 11);
			yield return new RelativeDimmingDefinition(string.Format(up, "12%"), 12);
			yield return new RelativeDimmingDefinition(string.Format(up, "6%"), 13);
			yield return new RelativeDimmingDefinition(string.Format(up, "3%"), 14);
			yield return new RelativeDimmingDefinition(string.Format(up, "1%"), 15);
			yield return new RelativeDimmingDefinition(string.Format(up, stop), 8);
			yield return new RelativeDimmingDefinition(string.Format(down, stop), 0);
			yield return new RelativeDimmingDefinition(string.Format(down, "1%"), 7);
			yield return new RelativeDimmingDefinition(string.Format(down, "3%"), 6);
			yield return new RelativeDimmingDefinition(string.Format(down, "6%"), 5);
			yield return new RelativeDimmingDefinition(string.Format(down, "12%"), 4);
			yield return new RelativeDimmingDefinition(string.Format(down, "25%"), 3);
			yield return new RelativeDimmingDefinition(string.Format(down, "50%"), 2);
			yield return new RelativeDimmingDefinition(string.Format(down, "100%"), 1);
		}
	}
}
