/*
 * A named group of product ranges for the supported-devices list.
 */
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Base
{
	public class SupportedDevices
	{
		/// <summary>
		/// Kept in the order ranges were added until OrderByName replaces it with a sorted copy;
		/// ranges added afterwards go to the end.
		/// </summary>
		private List<ProductRange> _supportedDevicesCollection = new List<ProductRange>();

		public string Name { get; set; }

		public IEnumerable<ProductRange> SupportedDevicesCollection => _supportedDevicesCollection;

		public void AddProductRange(ProductRange productRange)
		{
			_supportedDevicesCollection.Add(productRange);
		}

		public void OrderByName()
		{
			// OrderBy is a stable sort, so ranges with equal names keep their relative order.
			_supportedDevicesCollection = _supportedDevicesCollection.OrderBy(range => range.Name).ToList();
		}
	}
}
