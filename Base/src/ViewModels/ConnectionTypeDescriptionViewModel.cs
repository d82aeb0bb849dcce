/*
 * Holds an immutable label and description pair for presenting a connection type.
 */
namespace lanleLor.Base.ViewModels
{
  public class ConnectionTypeDescriptionViewModel : ViewModelBase
  {
    public ConnectionTypeDescriptionViewModel(string label, string description)
    {
      Label = label;
      Description = description;
    }
    public string Label { get; }
    public string Description { get; }
  }
}
