/*
 * Which half of the receive-indicator property a reply holds: Bottom starts at channel 0, slot 0,
 * Top at channel 16, slot 2.
 */
namespace lanleLor.EnOcean.ViewModels
{
    public enum PropertyWithChipsSegment
    {
        Bottom,
        Top
    }
}
