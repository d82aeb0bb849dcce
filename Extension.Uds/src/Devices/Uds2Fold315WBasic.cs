/*
 * Models a two-channel device under its own DeviceType code, reusing all UdsDeviceBase behaviour
 * unchanged.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds2Fold315WBasic : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A22;

		public Uds2Fold315WBasic(ICommunicationController communicationController) : base(2, communicationController)
		{
		}
	}
}
