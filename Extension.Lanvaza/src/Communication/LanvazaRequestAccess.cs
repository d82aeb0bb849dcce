/*
 * The access of the actuator's values in its description (PropertiesAccess="LanvazaRequest"): a
 * request written to property 201 of object 5 that names the channel, as OperationCreator builds
 * them, then for a read the answer read back.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Lanvaza.Communication
{
	public class LanvazaRequestAccess : PropertiesAccessModeBase
	{
		public LanvazaRequestAccess()
			: base("LanvazaRequest", OperationType.WriteAndRead)
		{
		}
	}
}
