/*
 * Keeps one process-wide container object, set only through InitializeContainer, which rejects
 * null, alongside a class-level marker attribute. Container reads null until initialization runs,
 * and each later call replaces the stored object.
 */
using System;


namespace Fody.DependencyInjection
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigurableAttribute : Attribute
    {
        public ConfigurableAttribute()
        {
        }
    }

    public static class ConfigurableInjection
    {
        private static object _container;

        public static Object Container
        {
            // Private, so outside code can only assign through InitializeContainer's null check.
            private set
            {
                _container = value;
            }
            get
            {
                return _container;
            }
        }

        public static void InitializeContainer(Object container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            Container = container;
        }
    }
}
