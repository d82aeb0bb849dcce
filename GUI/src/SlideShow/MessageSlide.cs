/*
 * Slide item holding one message string, set only in the constructor.
 */
namespace lanleLor.GUI.Controls.SlideShow
{
  public class MessageSlide
    : ISlideShowItem
  {
    public string Message { get; private set; }

    public MessageSlide(string message)
    {
      Message = message;
    }
  }
}
