/*
 * Adds a bindable DrawingImage property to the fading toggle button. The XAML partial supplies the
 * InitializeComponent that the constructor calls, and all toggle and fade behaviour comes from
 * FlatToggleButton.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

namespace lanleLor.GUI.Controls.Buttons
{
    public partial class FlatToggleButtonWithImage
    {
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(name: "Image", propertyType: typeof(DrawingImage), ownerType: typeof(FlatToggleButtonWithImage));

        public FlatToggleButtonWithImage()
        {
            InitializeComponent();
        }

        public DrawingImage Image
        {
            get => (DrawingImage)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }
    }
}
