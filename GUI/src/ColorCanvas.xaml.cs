/*
 * A colour picker that keeps three RGB and three HSV integer properties consistent and shows them
 * through brushes, a hue marker offset and a selected-point position. Changes arrive from the RGB
 * sliders, the HSV sliders, or mouse clicks and drags on the hue strip and the main colour
 * rectangle. Slider changes go through the two change callbacks, which use _updateMode so that
 * values they set themselves do not start a second conversion. Mouse handlers set
 * _updateFromColorPicker so both callbacks stand aside while the picker writes all six values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using lanleLor.GUI.Utils;
using ColorConverter = lanleLor.GUI.Utils.ColorConverter;
using Color = System.Windows.Media.Color;
using Image = System.Drawing.Image;
using Point = System.Windows.Point;

namespace lanleLor.GUI.Controls
{
    public partial class ColorCanvas : INotifyPropertyChanged
    {
        public static readonly DependencyProperty SelectedHueProperty = DependencyProperty.Register(
            "SelectedHue", typeof (Color), typeof (ColorCanvas), new PropertyMetadata(Color.FromRgb(255, 0, 0)));

        
        public static readonly DependencyProperty RProperty = DependencyProperty.Register(
            "R", typeof (int), typeof (ColorCanvas), new PropertyMetadata(255, RgbPropertyChangedCallback));
        
        public static readonly DependencyProperty GProperty = DependencyProperty.Register(
            "G", typeof (int), typeof (ColorCanvas), new PropertyMetadata(0, RgbPropertyChangedCallback));
        
        public static readonly DependencyProperty BProperty = DependencyProperty.Register(
            "B", typeof (int), typeof (ColorCanvas), new PropertyMetadata(0, RgbPropertyChangedCallback));
        
        
        public static readonly DependencyProperty HProperty = DependencyProperty.Register(
            "H", typeof (int), typeof (ColorCanvas), new PropertyMetadata(0, HsvPropertyChangedCallback));
        
        public static readonly DependencyProperty SProperty = DependencyProperty.Register(
            "S", typeof (int), typeof (ColorCanvas), new PropertyMetadata(100, HsvPropertyChangedCallback));
        
        public static readonly DependencyProperty VProperty = DependencyProperty.Register(
            "V", typeof (int), typeof (ColorCanvas), new PropertyMetadata(100, HsvPropertyChangedCallback));

        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register(
            "SelectedBrush", typeof(SolidColorBrush), typeof(ColorCanvas), new PropertyMetadata(
                new SolidColorBrush(Color.FromRgb(255, 0, 0))));

        /// <summary>
        /// These are static, so bindings captured from the first loaded canvas are shared by every
        /// instance and reused wherever a binding is found missing.
        /// </summary>
        private static BindingBase _hBindingBase;
        private static BindingBase _sBindingBase;
        private static BindingBase _vBindingBase;

        /// <summary>
        /// Records which slider group started the current conversion; NotSet means no conversion is
        /// running and a callback may begin one.
        /// </summary>
        private UpdateMode _updateMode = UpdateMode.NotSet;

        /// <summary>
        /// True while a mouse handler writes R, G, B, H, S and V, and it makes both change
        /// callbacks return at once.
        /// </summary>
        private bool _updateFromColorPicker;

        private int _hueYOffset;
        
        private Point _selectedColorPosition = new Point(0, 0);

        private SolidColorBrush _selectedHueBrush;
        
        public event PropertyChangedEventHandler PropertyChanged;


        public ColorCanvas()
        {
            InitializeComponent();

            Loaded += ColorCanvas_Loaded;
        }

        /// <summary>
        /// Puts the selected point at the top-right corner of the main rectangle, then derives HSV
        /// from the current RGB and refreshes the brushes and the hue marker. This runs on Loaded
        /// because actual sizes are zero before layout.
        /// </summary>
        private void ColorCanvas_Loaded(object sender, EventArgs e)
        {
            var colorCanvas = sender as ColorCanvas;

            if (colorCanvas == null)
                return;
            
            RandomlyDisappearingHSVBindingFix(colorCanvas);
            
            colorCanvas.SelectedColorPosition = new Point(colorCanvas._mainColorRectangle.ActualWidth, 0);
            colorCanvas.UpdateColorParametersFromRGB();
            colorCanvas.UpdateSelectedBrush();
            colorCanvas.UpdateHueYOffset();
        }

        /// <summary>
        /// For each of H, S and V, caches the first binding found and reattaches it when the
        /// property currently has no binding expression. While a cached value is still null, it is
        /// looked up again on the next load.
        /// </summary>
        private void RandomlyDisappearingHSVBindingFix(ColorCanvas colorCanvas)
        {
            if (_hBindingBase == null) _hBindingBase = BindingOperations.GetBindingBase(colorCanvas, HProperty);
            if (_sBindingBase == null) _sBindingBase = BindingOperations.GetBindingBase(colorCanvas, SProperty);
            if (_vBindingBase == null) _vBindingBase = BindingOperations.GetBindingBase(colorCanvas, VProperty);

            if (colorCanvas.GetBindingExpression(HProperty) == null && _hBindingBase != null)
            {
                BindingOperations.ClearBinding(colorCanvas, HProperty);
                BindingOperations.SetBinding(colorCanvas, HProperty, _hBindingBase);
            }

            if (colorCanvas.GetBindingExpression(SProperty) == null && _sBindingBase != null)
            {
                BindingOperations.ClearBinding(colorCanvas, SProperty);
                BindingOperations.SetBinding(colorCanvas, SProperty, _sBindingBase);
            }

            if (colorCanvas.GetBindingExpression(VProperty) == null && _vBindingBase != null)
            {
                BindingOperations.ClearBinding(colorCanvas, VProperty);
                BindingOperations.SetBinding(colorCanvas, VProperty, _vBindingBase);
            }
        }


        /// <summary>
        /// Setting _updateMode first matters: UpdateColorParametersFromRGB assigns H, S and V, and
        /// their callback then sees a mode already set and returns instead of converting back to
        /// RGB. The selected point then moves to the top-right corner. The mode is cleared at the
        /// end so the next slider change is handled.
        /// </summary>
        private static void RgbPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorCanvas = d as ColorCanvas;
            
            if (colorCanvas == null)
                return;
            
            if (colorCanvas._updateFromColorPicker)
                return;
            
            if (colorCanvas._updateMode != UpdateMode.NotSet)
                return;
            
            colorCanvas._updateMode = UpdateMode.FromRGBSliders;

            colorCanvas.UpdateColorParametersFromRGB();
            
            colorCanvas.UpdateHueYOffset();
            
            colorCanvas.UpdateSelectedBrush();

            colorCanvas.SelectedColorPosition = new Point(colorCanvas._mainColorRectangle.ActualWidth, 0);
            
            colorCanvas._updateMode = UpdateMode.NotSet;
        }
        

        /// <summary>
        /// Mirrors the RGB callback: an outside change to H, S or V recomputes R, G and B, and the
        /// mode flag holds off the RGB callback.
        /// </summary>
        private static void HsvPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorCanvas = d as ColorCanvas;
            
            if (colorCanvas == null)
                return;
            
            if (colorCanvas._updateFromColorPicker)
                return;
            
            if (colorCanvas._updateMode != UpdateMode.NotSet)
                return;
            
            colorCanvas._updateMode = UpdateMode.FromHSVSliders;

            colorCanvas.UpdateColorParametersFromHSV();

            colorCanvas.UpdateHueYOffset();
            
            colorCanvas.UpdateSelectedBrush();

            colorCanvas.SelectedColorPosition = new Point(colorCanvas._mainColorRectangle.ActualWidth, 0);

            colorCanvas._updateMode = UpdateMode.NotSet;
        }

        /// <summary>
        /// Maps the hue angle onto the strip height: on a strip 200 high, H 90 gives 200*90/360 =
        /// 50, and the value is truncated only once at the cast.
        /// </summary>
        private void UpdateHueYOffset()
        {
            HueYOffset = (int) (_hueSelector.ActualHeight * H/360);
        }

        public Color SelectedHue
        {
            get => (Color) GetValue(SelectedHueProperty);
            set => SetValue(SelectedHueProperty, value);
        }

        /// <summary>
        /// This is a plain CLR property with change notification rather than a dependency property,
        /// and HueYOffset and SelectedColorPosition work the same way.
        /// </summary>
        public SolidColorBrush SelectedHueBrush
        {
            get => _selectedHueBrush;
            set
            {
                _selectedHueBrush = value;
                
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedHueBrush"));
            }
        }

        public int HueYOffset
        {
            get => _hueYOffset;
            set
            {
                _hueYOffset = value;
                
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HueYOffset"));
            }
        }

        public Point SelectedColorPosition
        {
            get => _selectedColorPosition;
            private set
            {
                _selectedColorPosition = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedColorPosition")); 
            }
        }

        public int R
        {
            get => (int) GetValue(RProperty);
            set => SetValue(RProperty, value);
        }

        public int G
        {
            get => (int) GetValue(GProperty);
            set => SetValue(GProperty, value);
        }

        public int B
        {
            get => (int) GetValue(BProperty);
            set => SetValue(BProperty, value);
        }
        
        public int H
        {
            get => (int) GetValue(HProperty);
            set => SetValue(HProperty, value);
        }

        public int S
        {
            get => (int) GetValue(SProperty);
            set => SetValue(SProperty, value);
        }
        
        public int V
        {
            get => (int) GetValue(VProperty);
            set => SetValue(VProperty, value);
        }

        public SolidColorBrush SelectedBrush
        {
            get => (SolidColorBrush) GetValue(SelectedBrushProperty);
            set => SetValue(SelectedBrushProperty,value);
        }

        /// <summary>
        /// Renders the shape into a 96-dpi Pbgra32 bitmap, round-trips it through an in-memory PNG
        /// so System.Drawing can load it, and reads one pixel. Coordinates are clamped into the
        /// bitmap: at width 200, x 250 becomes 199 and x -1 becomes 0, so the top-right position at
        /// ActualWidth still lands in the last column.
        /// </summary>
        private Color GetColorAtPosition(Shape element, int x, int y)
        {
            var bitmap = new RenderTargetBitmap(
                (int) element.ActualWidth, (int) element.ActualHeight, 96d, 96d, PixelFormats.Pbgra32
            );
            
            bitmap.Render(element);
            
            BitmapEncoder encoder = new PngBitmapEncoder();
            
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            using (var memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);

                using (var renderedBitmap = Image.FromStream(memoryStream) as Bitmap)
                {
                    x = Math.Max(0, Math.Min(x, renderedBitmap.Width - 1));
                    y = Math.Max(0, Math.Min(y, renderedBitmap.Height - 1));
                    
                    var pixelColor = renderedBitmap.GetPixel(x, y);

                    return new Color
                    {
                        A = pixelColor.A,
                        R = pixelColor.R,
                        G = pixelColor.G,
                        B = pixelColor.B
                    };
                }
            }
        }
        
        private void MainColorPickerClick(object sender, MouseButtonEventArgs e)
        {
            SetSelectedColorWithPosition(sender as Shape, e);
        }
        

        private void HueColorPickerClick(object sender, MouseButtonEventArgs e)
        {
            SetHueWithOffset(sender as Shape, e);
        }

        private void HueMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                SetHueWithOffset(sender as Shape, e);
        }

        private void MainColorMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                SetSelectedColorWithPosition(sender as Shape, e);
        }

        private Color GetCurrentlySelectedColor()
        {
            return GetColorAtPosition(_mainColorRectangle, (int) SelectedColorPosition.X, (int) SelectedColorPosition.Y);
        }

        /// <summary>
        /// Shifts the mouse point one pixel up and left, stores it and samples there; a click at
        /// (0,0) becomes (-1,-1), which the sampler clamps back to (0,0).
        /// </summary>
        private void SetSelectedColorWithPosition(Shape sender, MouseEventArgs e)
        {
            _updateFromColorPicker = true;
            
            var position = e.GetPosition(sender);

            position.X -= 1;
            position.Y -= 1;
            
            SelectedColorPosition = position;
            
            UpdateColorParameters();

            _updateFromColorPicker = false;
        }

        /// <summary>
        /// Turns the mouse height into an angle: on a strip 200 high, y 50 gives 360*50/200 = 90. S
        /// and V are forced to 100 to get the pure hue, and RGB and the hue brushes come from that.
        /// UpdateColorParameters then replaces all six values with the main-rectangle pixel at the
        /// stored point.
        /// </summary>
        private void SetHueWithOffset(Shape sender, MouseEventArgs e)
        {
            if (sender == null)
                return;
            
            _updateFromColorPicker = true;
            
            var position = e.GetPosition(sender);

            HueYOffset = (int) position.Y;
            
            var selectedHueValue = 360 * (position.Y) / sender.ActualHeight;
            
            H = (int) selectedHueValue;
            S = 100;
            V = 100;
            
            UpdateColorParametersFromHSV();
            UpdateSelectedBrush();
            UpdateColorParameters();

            _updateFromColorPicker = false;
        }

        /// <summary>
        /// S and V are stored as whole percentages but the converter takes fractions, so S 50 is
        /// passed as 0.5.
        /// </summary>
        private void UpdateColorParametersFromHSV()
        {
            var converter = new ColorConverter {H = H, S = S/100.0, V = V/100.0};

            R = converter.R;
            G = converter.G;
            B = converter.B;
        }

        /// <summary>
        /// Passing false refreshes only SelectedBrush and leaves SelectedHue and SelectedHueBrush
        /// untouched, which is how a pick inside the main rectangle changes the colour without
        /// changing SelectedHue.
        /// </summary>
        private void UpdateSelectedBrush(bool changeSelectedHue = true)
        {
            SelectedBrush = new SolidColorBrush(Color.FromRgb((byte) (R), (byte) (G), (byte) (B)));

            if(!changeSelectedHue)
                return;

            SelectedHue = Color.FromRgb((byte) R, (byte) G, (byte) B);
            SelectedHueBrush = new SolidColorBrush(SelectedHue);
        }

        /// <summary>
        /// Scales the converter's fractions back to percentages and rounds them, so an S of 0.456
        /// becomes 46.
        /// </summary>
        private void UpdateColorParametersFromRGB()
        {
            var converter = new ColorConverter {R = (byte) R, G = (byte) G, B = (byte) B};

            H = (int) Math.Round(converter.H);
            S = (int) Math.Round(100 * converter.S);
            V = (int) Math.Round(100 * converter.V);
        }


        /// <summary>
        /// Copies the channels of the pixel at SelectedColorPosition into R, G and B, derives HSV
        /// from them, and updates only SelectedBrush. The pixel's alpha is not used.
        /// </summary>
        private void UpdateColorParameters()
        {
            var selectedColor = GetCurrentlySelectedColor();
            
            
            R = selectedColor.R;
            G = selectedColor.G;
            B = selectedColor.B;
            
            
            UpdateColorParametersFromRGB();
            UpdateSelectedBrush(false);
        }
    }
}
