/*
 * Two-value enum choosing a poly-Bézier or a polyline drawing mode.
 */
namespace lanleLor.GUI.Controls {
    public enum LineMode {
        PolyBezier,
        PolyLine
    }
}
