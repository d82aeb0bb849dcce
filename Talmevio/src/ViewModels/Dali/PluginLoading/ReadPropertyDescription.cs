/*
 * Describes one read step: the property name matched against progress events, its display caption,
 * and whether it is per output.
 */
namespace lanleLor.Talmevio.ViewModels.Dali.PluginLoading
{
  public class ReadPropertyDescription
  {
    internal ReadPropertyDescription(string propertyName, bool isChannelaware)
    {
      PropertyName = propertyName;
      IsChannelaware = isChannelaware;
    }

    internal string PropertyName { get; set; }

    internal string Caption { get; set; }

    internal bool IsChannelaware { get; set; }


  }
}
