/*
 * Four edge values for anchoring or aligning a control.
 */
namespace lanleLor.GUI.Controls {
    public enum Anchor {
        Top,
        Left,
        Right,
        Bottom
    }
}
