/*
 * Keeps a main bulb and two additional bulbs in step with the group's brightness range, value and
 * light colour, and fades the additional bulbs in or out. Each dependency property's change
 * callback copies the group's current values onto every bulb in _bulbsControls. Toggling
 * ShowAdditionalBulbs picks a storyboard resource and runs it on each object in
 * _animatableDependencyObjects.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace lanleLor.GUI.Controls
{
    public partial class BulbsGroupControl : UserControl
    {
        public static readonly DependencyProperty ShowAdditionalBulbsProperty = DependencyProperty.Register(
            "ShowAdditionalBulbs", typeof(bool), typeof(BulbsGroupControl),
            new PropertyMetadata(false, OnShowAdditionalBulbsChanged)
        );

        public static readonly DependencyProperty MinProperty = DependencyProperty.Register(
            "Min", typeof (int), typeof (BulbsGroupControl), new UIPropertyMetadata(0, BrightnessPropertyChanged)
        );

        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register(
            "Max", typeof (int), typeof (BulbsGroupControl), new UIPropertyMetadata(0, BrightnessPropertyChanged)
        );

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof (int), typeof (BulbsGroupControl), new FrameworkPropertyMetadata(0, BrightnessPropertyChanged)
        );

        public static readonly DependencyProperty LightWarmnessProperty = DependencyProperty.Register(
            "LightWarmness", typeof(Color), typeof(BulbsGroupControl),
            new FrameworkPropertyMetadata(Color.FromArgb(0xff, 0xf9, 0xa6, 0x11), LightWarmnessPropertyChanged)
        );

        /// <summary>
        /// Holds only the two additional bulbs, so the main bulb is never animated.
        /// </summary>
        private readonly List<DependencyObject> _animatableDependencyObjects;

        /// <summary>
        /// Holds all three bulbs, the main one included, and each receives the brightness and
        /// warmth values.
        /// </summary>
        private readonly List<AdvancedBulbControl> _bulbsControls;

        private static void OnShowAdditionalBulbsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var control = (BulbsGroupControl) sender;
            
            control.AnimateAdditionalBulbs(control.ShowAdditionalBulbs ? AnimationDirection.Showing : AnimationDirection.Hiding);
        }

        /// <summary>
        /// Looks the storyboard up by key with FindResource, so a missing "ShowingAnimation" or
        /// "HidingAnimation" resource throws. The same storyboard is retargeted and started once
        /// per object, one after the other.
        /// </summary>
        private void AnimateAdditionalBulbs(AnimationDirection animationDirection)
        {
            var storyboard = (Storyboard) FindResource(animationDirection == AnimationDirection.Showing
                ? "ShowingAnimation"
                : "HidingAnimation");

            _animatableDependencyObjects.ForEach(depObj =>
            {
                Storyboard.SetTarget(storyboard, depObj);
                
                storyboard.Begin();
            });
        }

        public int Min
        {
            get => (int) GetValue(MinProperty);
            set => SetValue(MinProperty, value);
        }

        public int Max
        {
            get => (int) GetValue(MaxProperty);
            set => SetValue(MaxProperty, value);
        }

        public int Value
        {
            get => (int) GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public Color LightWarmness
        {
            get => (Color) GetValue(LightWarmnessProperty);
            set => SetValue(LightWarmnessProperty, value);
        }

        /// <summary>
        /// Min, Max and Value share this callback, so a change to any one pushes all three to every
        /// bulb along with a recomputed opacity.
        /// </summary>
        private static void BrightnessPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var self = (BulbsGroupControl) sender;

            self._bulbsControls.ForEach(bulb =>
            {
                bulb.Min = self.Min;
                bulb.Max = self.Max;
                bulb.Value = self.Value;
                // Opacity starts at 0.2: with Min 0 and Max 100, Value 0 gives 0.2, Value 50 gives
                // 0.8*50/100+0.2 = 0.6 and Value 100 gives 1.0. Multiplying by 0.8 first makes the
                // division floating-point, so no integer truncation happens.
                bulb.CustomOpacity = self.Max != self.Min
                    ? 0.8 * (self.Value - self.Min) / (self.Max - self.Min) + 0.2
                    : 0.2;
            });
        }

        private static void LightWarmnessPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var self = (BulbsGroupControl)sender;
            
            self._bulbsControls.ForEach(bulb => { bulb.LightWarmness = self.LightWarmness; });
        }
        
        public bool ShowAdditionalBulbs
        {
            get => (bool) GetValue(ShowAdditionalBulbsProperty);
            set => SetValue(ShowAdditionalBulbsProperty, value);
        }

        /// <summary>
        /// The lists are built after InitializeComponent because the named bulb fields are assigned
        /// there.
        /// </summary>
        public BulbsGroupControl()
        {
            InitializeComponent();

            _animatableDependencyObjects = new List<DependencyObject>
            {
                AdditionalBulb1, AdditionalBulb2
            };
            _bulbsControls = new List<AdvancedBulbControl>
            {
                MainBulb, AdditionalBulb1, AdditionalBulb2
            };
        }
    }
}
