namespace lanleLor.GUI.Controls.SlideShow
{
  public partial class SlideShowControl
  {
  }
}
