/*
 * Declares a partial non-generic UpDownBase, a type distinct from UpDownBase<T>, with an empty
 * constructor.
 */
namespace lanleLor.GUI.Controls
{
  public partial class UpDownBase
  {
    public UpDownBase()
    {
    }
  }
}
