/*
 * One line of the selected device's details: a name and its value.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Ip.ViewModels
{
    public class ConfigurationItemViewModelBase : ViewModelBase
    {
        public ConfigurationItemViewModelBase(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
