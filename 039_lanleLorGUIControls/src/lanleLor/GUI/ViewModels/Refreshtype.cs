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
        ReadQueue = 2
    }
}
