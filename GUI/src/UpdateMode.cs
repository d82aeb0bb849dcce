namespace lanleLor.GUI.Controls {
    public enum UpdateMode {
        /// <summary>
        /// Palette and eyedropper need to be updated
        /// </summary>
        NotSet,
        /// <summary>
        /// RGB sliders are updated
        /// </summary>
        FromRGBSliders,
        /// <summary>
        /// HSV sliders are updated
        /// </summary>
        FromHSVSliders
    }
}
