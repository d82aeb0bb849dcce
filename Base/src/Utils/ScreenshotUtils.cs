/*
 * Takes a picture of a window as it is drawn (scaled, in the encoder's image format) and writes it
 * to a file.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace lanleLor.Utils
{
    public static class ScreenshotUtils
    {
        public static byte[] TakeScreenshot(FrameworkElement element, double scale, BitmapEncoder encoder)
        {
            // The bitmap's pixel size is the element's laid-out size times scale, cut to whole
            // pixels. For example, 300.5 wide at scale 2 gives 601 pixels. The resolution of 96 ×
            // scale keeps the bitmap's logical size equal to the element's.
            var width = (int)(element.ActualWidth * scale);
            var height = (int)(element.ActualHeight * scale);
            var bitmap = new RenderTargetBitmap(width, height, 96 * scale, 96 * scale, PixelFormats.Pbgra32);
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                // Under the scale transform, a rectangle of the element's unscaled size, painted
                // with a VisualBrush of the element, fills the scaled bitmap.
                context.PushTransform(new ScaleTransform(scale, scale));
                context.DrawRectangle(new VisualBrush(element), null, new Rect(new Point(), new Size(element.ActualWidth, element.ActualHeight)));
            }
            bitmap.Render(visual);
            // The caller's encoder gets the frame added to its Frames, so the encoder's type
            // decides the bytes' image format.
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                // Saving into a MemoryStream and calling ToArray returns the whole encoded image
                // without touching disk.
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        public static void SaveScreenshot(string file, byte[] image)
        {
            File.WriteAllBytes(file, image);
        }
    }
}
