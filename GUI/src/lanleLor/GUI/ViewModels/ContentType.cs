namespace lanleLor.GUI.ViewModels {
    /// <summary>
    /// Represents the content type of a button.
    /// </summary>
    public enum ContentType {

        /// <summary>
        /// Icon.
        /// </summary>
        Icon = 0,

        /// <summary>
        /// Text.
        /// </summary>
        Text = 1

    }
}
