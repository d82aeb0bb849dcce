/*
 * Lets a value iterator take a requested byte count and step back to its previous position.
 */
namespace Extension.Elvotix.Description.Binary.Values
{
    public interface IValueIteratorExtension
    {
        void SetRequestedBytesCount(int count);
        void BackToPreviousPosition();
    }
}
