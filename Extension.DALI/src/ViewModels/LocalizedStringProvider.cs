/*
 * Looks up the input key in the localized message table and returns the input text unchanged when
 * the lookup throws, so a missing key shows as its own name.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using System;

namespace Extension.DALI.ViewModels
{
    public class LocalizedStringProvider : ILocalizedStringProvider
    {
        // METHODS
        public string Localize(string input)
        {
            try
            {
                return LocalizableStrings.Messages[input].ToString();
            }
            catch (Exception)
            {
                return input;
            }
        }
    }
}
