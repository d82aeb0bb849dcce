/*
 * Finds the program's device plug-ins and keeps the one that handles the connected device.
 * LoadExtensions looks at every assembly in the program's folder that references this framework,
 * creates each concrete extension class through the program's container (so a constructor gets the
 * program's IBranding and whatever else it asks for), calls OnCreate, gives an extension without a
 * product range one from its range and line names, and keeps the extensions that the current
 * branding supports. The mediator then picks the extension for a device type, or an
 * extension it found by asking each one; ExtensionLoaded announces the choice, and null once the
 * extension is unloaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;

namespace lanleLor.Extensibility
{
    public class ExtensionsManager : IExtensionsManager
    {
        #region Fields

        private readonly ILifetimeScope _container;
        private readonly IBranding _branding;
        private readonly string _extensionsDirectory;
        private readonly List<Action> _actionsAfterLoading = new List<Action>();
        private readonly object _loadingLock = new object();
        private List<IExtension> _loadedExtensions;
        private bool _allExtensionsAreLoaded;

        #endregion

        public ExtensionsManager(ILifetimeScope container, IBranding branding)
            : this(container, branding, AppDomain.CurrentDomain.BaseDirectory)
        {
        }

        public ExtensionsManager(ILifetimeScope container, IBranding branding, string extensionsDirectory)
        {
            _container = container;
            _branding = branding;
            _extensionsDirectory = extensionsDirectory;
        }

        #region IExtensionsManager

        /// <summary>
        /// Null until LoadExtensions has run.
        /// </summary>
        public IEnumerable<IExtension> LoadedExtensions => _loadedExtensions;

        public IExtension CurrentlyLoadedExtension { get; private set; }

        public event EventHandler<IExtension> ExtensionLoaded;

        public void LoadExtensions()
        {
            var extensionTypes = FindExtensionTypes();
            var extensions = new List<IExtension>();
            var extensionsScope = _container.BeginLifetimeScope(builder =>
            {
                builder.RegisterInstance(_branding).As<IBranding>().ExternallyOwned();
                foreach (var extensionType in extensionTypes)
                    builder.RegisterType(extensionType).AsSelf().ExternallyOwned();
            });

            foreach (var extensionType in extensionTypes)
            {
                try
                {
                    var extension = (IExtension)extensionsScope.Resolve(extensionType);
                    extension.OnCreate();
                    if (extension.DeviceBrandingData.ProductRange == null)
                        extension.DeviceBrandingData.ProductRange = new ProductRange(extension.GetProductRange(_branding.CurrentBranding))
                            { Products = { new ProductLine(extension.GetProductLine(_branding.CurrentBranding)) } };
                    if (extension.IsSupportedInCurrentBranding(_branding.CurrentBranding))
                        extensions.Add(extension);
                }
                catch (Exception e)
                {
                    Logger.GetLogger().LogError(e, "Extension {0} could not be loaded: {1}", extensionType.FullName, e.Message);
                }
            }

            Logger.GetLogger().LogInfo("Loaded {0} extensions from {1}", extensions.Count, _extensionsDirectory);

            Action[] actionsAfterLoading;
            lock (_loadingLock)
            {
                _loadedExtensions = extensions;
                _allExtensionsAreLoaded = true;
                actionsAfterLoading = _actionsAfterLoading.ToArray();
                _actionsAfterLoading.Clear();
            }

            foreach (var action in actionsAfterLoading)
                action();
        }

        public IExtension SetMatchingExtension(ushort deviceType)
        {
            var extension = _loadedExtensions?.FirstOrDefault(e => e.DeviceInfo.DeviceType == deviceType);
            if (extension != null)
                SetMatchingExtension(extension);
            return extension;
        }

        public void SetMatchingExtension(IExtension extension)
        {
            CurrentlyLoadedExtension = extension;
            ExtensionLoaded?.Invoke(this, extension);
        }

        public void UnloadCurrentlyLoadedExtension()
        {
            if (CurrentlyLoadedExtension == null)
                return;
            CurrentlyLoadedExtension = null;
            ExtensionLoaded?.Invoke(this, null);
        }

        public bool CheckIfAllExtensionsAreLoaded(Action onAllExtensionsLoaded)
        {
            lock (_loadingLock)
            {
                if (_allExtensionsAreLoaded)
                    return true;
                if (onAllExtensionsLoaded != null)
                    _actionsAfterLoading.Add(onAllExtensionsLoaded);
                return false;
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Concrete classes implementing IExtension in the assemblies of the extensions folder
        /// that reference this framework; an assembly that cannot be read is skipped.
        /// </summary>
        private List<Type> FindExtensionTypes()
        {
            var frameworkAssemblyName = typeof(IExtension).Assembly.GetName().Name;
            var files = Directory.GetFiles(_extensionsDirectory, "*.dll")
                .Concat(Directory.GetFiles(_extensionsDirectory, "*.exe"));

            var types = new List<Type>();
            foreach (var file in files)
            {
                Assembly assembly;
                try
                {
                    if (AssemblyName.GetAssemblyName(file).Name == frameworkAssemblyName)
                        continue;
                    assembly = Assembly.LoadFrom(file);
                    if (assembly.GetReferencedAssemblies().All(reference => reference.Name != frameworkAssemblyName))
                        continue;
                }
                catch (Exception)
                {
                    // Not a .NET assembly, or one that cannot be loaded here.
                    continue;
                }

                types.AddRange(GetLoadableTypes(assembly).Where(IsExtensionClass));
            }
            return types;
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(type => type != null);
            }
        }

        private static bool IsExtensionClass(Type type)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters
                       && typeof(IExtension).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                // A class whose base or fields need an assembly that is not here (a view model
                // on a runtime without WPF) is no extension that can be created.
                return false;
            }
        }

        #endregion
    }
}
