/*
 * Decodes raw binary input bytes as a given value type and reports each type's byte length.
 */
namespace lanleLor.Fca.Model.Configuration
{
    public interface IBinaryInputValueTypeDecoder
    {
        object Decode(byte[] rawValue, BinaryInputValueType valueType);

        int GetNumberOfBytesForType(BinaryInputValueType valueType);
    }
}
