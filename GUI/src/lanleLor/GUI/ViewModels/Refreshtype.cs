namespace lanleLor.GUI.ViewModels {
    public enum Refreshtype {
        /// <summary>
        /// Undefined, not to be used.
        /// </summary> 
        Undefined = 0,
        /// <summary>
        /// Refresh on GUI startup.
        /// </summary> 
        OnStartup = 1,
        /// <summary>
        /// Refresh after reading the queue (new sniffed messages).
        /// </summary> 
        ReadQueue = 2,
        /// <summary>
        /// Refresh ways of the editable output view models (EditableOutputParams.RefreshType).
        /// </summary>
        Cyclic,
        Periodically,
        PeriodicRefreshWhenSelected,
        Both,
        OnShow,
        Manual,
        Manually,
        OnlyOnButtonClick,
        WriteWithManualRefresh,
        Stop
    }
}
