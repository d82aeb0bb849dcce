namespace lanleLor.Talmevio.ViewModels.Navigation
{
    /// <summary>
    /// Möglich Typen
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Das Fenster wird gewechselt und der aktuelle Fenster wird gelöst
        /// </summary>
        OnEnter,

        /// <summary>
        /// Das Fenster wird gewechselt und der aktuelle Fenster wechselt auf den neuen
        /// </summary>
        OnLeave,
    }
}
