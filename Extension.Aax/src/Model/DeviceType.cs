/*
 * Distinguishes the two device kinds, AAA and AAS.
 */
namespace lanleLor.Aax.Model
{
    public enum DeviceType
    {
        AAA,
        AAS
    }
}
