/*
 * Finds the program's extensions and keeps the one that handles the connected device.
 */
using System;
using System.Collections.Generic;

namespace lanleLor.Base.Interfaces
{
    public interface IExtensionsManager
    {
        IEnumerable<IExtension> LoadedExtensions { get; }
        IExtension CurrentlyLoadedExtension { get; }

        /// <summary>
        /// Raised with the extension that was set as the current one, and with null when it is
        /// unloaded.
        /// </summary>
        event EventHandler<IExtension> ExtensionLoaded;

        void LoadExtensions();
        IExtension SetMatchingExtension(ushort deviceType);
        void SetMatchingExtension(IExtension extension);
        void UnloadCurrentlyLoadedExtension();

        /// <summary>
        /// True when loading has finished. Otherwise the action is kept and runs once loading
        /// finishes.
        /// </summary>
        bool CheckIfAllExtensionsAreLoaded(Action onAllExtensionsLoaded);
    }
}
