/*
 * Finds the help page for a resource name, in the calling assembly or in a given one.
 */
using System;
using System.Reflection;

namespace lanleLor.Base.Interfaces
{
    public interface IHelpUtils
    {
        Uri GetHelpSource(string resourceName);

        Uri GetHelpSource(string resourceName, Assembly assembly);
    }
}
