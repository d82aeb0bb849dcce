/*
 * Internal two-value enum telling whether an animation hides or shows.
 */
namespace lanleLor.GUI.Controls {
    internal enum AnimationDirection {
        Hiding,
        Showing
    }
}
