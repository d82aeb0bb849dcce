namespace lanleLor.GUI.Controls {
    /// <summary>
    /// Represents the notification state of a component.
    /// </summary>
    public enum ComponentState {

        /// <summary>
        /// The component does not have any notification.
        /// </summary>
        NoNotification = 0,

        /// <summary>
        /// The component does have at least one non-read notification.
        /// </summary>
        Notification = 1

    }
}
