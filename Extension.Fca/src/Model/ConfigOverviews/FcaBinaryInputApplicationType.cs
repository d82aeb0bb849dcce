/*
 * Application types for a binary input, with explicit codes from 0 to 4.
 */
namespace lanleLor.Fca.Model.ConfigOverviews
{
    public enum FcaBinaryInputApplicationType
    {
        None = 0, 
        Switchsensor = 1,
        Dimsensor = 2,
        Shuttingsensor = 3,
        ValueForcedOperation = 4
    }
}
