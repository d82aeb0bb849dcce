namespace lanleLor.GUI.Controls {
    /// <summary>
    /// How one can point to the color (used to eyedropper)
    /// </summary>
    public enum ArrowMode {
        None,
        ToLeft,
        ToRight
    }
}
