/*
 * Lets a RichTextBox show a bound RTF text (a RichTextBox has no bindable text of its own). A text
 * that is not RTF, such as the message shown when a file is missing, is shown as it is.
 */
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace lanleLor.Application.Behaviors
{
    public static class RichTextBoxHelper
    {
        public static readonly DependencyProperty RtfProperty = DependencyProperty.RegisterAttached("Rtf", typeof(string), typeof(RichTextBoxHelper), new PropertyMetadata(null, RtfChanged));

        public static string GetRtf(DependencyObject obj)
        {
            return (string)obj.GetValue(RtfProperty);
        }

        public static void SetRtf(DependencyObject obj, string value)
        {
            obj.SetValue(RtfProperty, value);
        }

        private static void RtfChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var text = e.NewValue as string ?? string.Empty;
            var document = ((RichTextBox)d).Document;
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
            {
                new TextRange(document.ContentStart, document.ContentEnd).Load(stream, text.StartsWith(@"{\rtf") ? DataFormats.Rtf : DataFormats.Text);
            }
        }
    }
}
