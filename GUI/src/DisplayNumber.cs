/*
 * Two-value enum choosing between a first and a second option.
 */
namespace lanleLor.GUI.Controls {
    public enum DisplayNumber {
        First, Second
    }
}
