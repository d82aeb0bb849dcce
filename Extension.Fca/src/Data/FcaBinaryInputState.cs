/*
 * Binary input states; Open is 0 and Close is 1, matching the parsed bit.
 */
namespace lanleLor.Fca.Data
{
    public enum FcaBinaryInputState
    {
        Open, Close
    }
}
