/*
 * Loads device descriptions from DefaultDescription.xml beside the executing assembly. It returns
 * an empty list when the file is absent, and null when the file cannot be read or deserialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Device;
using lanleLor.Base.Logger;

namespace Extension.LightDevices.Model
{
	static public class DescriptionReader
	{
		/// <summary>
		/// Inicializácia popisu zariadenia.
		/// </summary>
		/// <returns>Zoznam popisu zariadení.</returns>
		public static List<DeviceDescription> TryReadDescription()
		{
			var deviceDescriptions = new List<DeviceDescription>();
			var uri = new Uri(Assembly.GetExecutingAssembly().CodeBase);
			// When the directory is null, only the file name is left, and it resolves against the
			// current directory.
			var dataPath = Path.Combine(Path.GetDirectoryName(uri.LocalPath) ?? string.Empty, "DefaultDescription.xml");

			if (File.Exists(dataPath))
			{
				try
				{
					using (var fs = File.Open(dataPath, FileMode.Open, FileAccess.Read))
					{
						var serializer = new XmlSerializer(typeof(List<LightDeviceDescription>));
						// The file holds LightDeviceDescription items, which are cast to
						// DeviceDescription for callers.
						deviceDescriptions = ((List<LightDeviceDescription>)serializer.Deserialize(fs)).Cast<DeviceDescription>().ToList();
						fs.Close();
					}
				}
				catch (Exception)
				{
					deviceDescriptions = null;
				}
			}

			return deviceDescriptions;
		}
	}
}
