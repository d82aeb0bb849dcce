/*
 * Merges a XAML resource dictionary, named by its pack URI, into the application's resources; a
 * dictionary that is merged already is not added a second time. Without a running WPF application
 * (a host without PresentationFramework, e.g. the tests under Mono) there is nothing to merge into.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace lanleLor.GUI.Utils
{
    public static class ResourceTools
    {
        private const string WpfApplicationType = "System.Windows.Application, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";

        public static void AddResourceDictionary(string packUri)
        {
            if (Type.GetType(WpfApplicationType) == null)
            {
                return;
            }

            Add(new Uri(packUri, UriKind.RelativeOrAbsolute));
        }

        public static void RemoveResourceDictionary(string packUri)
        {
            if (Type.GetType(WpfApplicationType) == null)
            {
                return;
            }

            Remove(new Uri(packUri, UriKind.RelativeOrAbsolute));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Add(Uri source)
        {
            var mergedDictionaries = System.Windows.Application.Current?.Resources.MergedDictionaries;
            if (mergedDictionaries == null || mergedDictionaries.Any(dictionary => dictionary.Source == source))
            {
                return;
            }

            mergedDictionaries.Add(new ResourceDictionary { Source = source });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Remove(Uri source)
        {
            var mergedDictionaries = System.Windows.Application.Current?.Resources.MergedDictionaries;
            if (mergedDictionaries == null)
            {
                return;
            }

            foreach (var dictionary in mergedDictionaries.Where(dictionary => dictionary.Source == source).ToList())
            {
                mergedDictionaries.Remove(dictionary);
            }
        }
    }
}
