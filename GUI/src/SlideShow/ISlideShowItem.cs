/*
 * An item the slide show control pages through (e.g. a MessageSlide).
 */
namespace lanleLor.GUI.Controls.SlideShow
{
  public interface ISlideShowItem
  {
  }
}
