/*
 * Base for localization view models. It supplies a ChangeLanguage command that only tells the user
 * to restart, while subclasses list the cultures on offer.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;

namespace lanleLor.Application.lanleLorObjects
{
    public abstract class LocalizationBase : ILocalization
    {
        protected LocalizationBase()
        {
            ChangeLanguage = new DelegateBasedCommand<string>(ChangeLanguageLogic);
        }

        protected static void ChangeLanguageLogic(string parameter)
        {
            // A null or empty culture name does nothing, so no message appears.
            if (string.IsNullOrEmpty(parameter))
                return;

            MessageBox.Show(System.Windows.Application.Current.MainWindow, @"You need to restart application to apply language chage", @"Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public ICommand ChangeLanguage { get; private set; }
        public abstract IEnumerable<CultureInfo> AvailableCultures { get; }
    }
}
