/*
 * The languages the program can be shown in, and the command that picks one.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;

namespace lanleLor.Application
{
    public interface ILocalization
    {
        ICommand ChangeLanguage { get; }

        IEnumerable<CultureInfo> AvailableCultures { get; }
    }
}
