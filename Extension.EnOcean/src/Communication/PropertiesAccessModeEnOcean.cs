/*
 * Property access mode for the EnOcean extension, passing the name EnOcean to the shared base.
 */
namespace lanleLor.EnOcean.Communication
{
    using lanleLor.Base;
    using lanleLor.Base.Interfaces.Communication;

    public class PropertiesAccessModeEnOcean : PropertiesAccessModeBase
    {
        public PropertiesAccessModeEnOcean()
            : base("EnOcean")
        {
        }
    }
}
