/*
 * Holds color channel values for the selected item and sends them to the device after a debounce
 * delay. Changing R, G, B or W hands SetColorLogic to a debouncer, which is created lazily with
 * the delay from Consts. H, S and V only raise change notifications and never trigger a send.
 * SetColorLogic reads the item's color configuration and sends only for the WhiteAndRgb and
 * WhiteAndRgbW color types. The view starts hidden with red at 255 and saturation and value at
 * 100.
 */
using Extension.DALI.Model;
using Extension.DALI;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.Dgsx.Interfaces;
using Extension.Dgsx.Utils;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using System;
using System.Windows;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    public class ColorControlViewModel : ViewModelBase
    {
        private IDgsxDevice _device;
        private Debouncer _colorStatusDebouncer;
        private Visibility _wVisibility = Visibility.Collapsed;
        private int _r = 255;
        private int _g;
        private int _b;
        private int _h;
        private int _s = 100;
        private int _v = 100;
        private int _w;

        public byte Channel { get; private set; }
        public DeviceDetailItem SelectedItem { get; set; }
        public int R
        {
            get { return _r; }
            set
            {
                _r = value;
                this.OnPropertyChanged(nameof(R));
                ScheduleColorValueSet();
            }
        }
        public int G
        {
            get { return _g; }
            set
            {
                _g = value;
                this.OnPropertyChanged(nameof(G));
                ScheduleColorValueSet();
            }
        }
        public int B
        {
            get { return _b; }
            set
            {
                _b = value;
                this.OnPropertyChanged(nameof(B));
                ScheduleColorValueSet();
            }
        }
        public int H
        {
            get { return _h; }
            set
            {
                _h = value;
                this.OnPropertyChanged(nameof(H));
            }
        }
        public int S
        {
            get { return _s; }
            set
            {
                _s = value;
                this.OnPropertyChanged(nameof(S));
            }
        }
        public int V
        {
            get { return _v; }
            set
            {
                _v = value;
                this.OnPropertyChanged(nameof(V));
            }
        }
        public int W
        {
            get { return _w; }
            set
            {
                _w = value;
                this.OnPropertyChanged(nameof(W));
                ScheduleColorValueSet();
            }
        }
        /// <summary>
        /// Setting the same value again is ignored, so no notification is raised.
        /// </summary>
        public Visibility WVisibility
        {
            get { return _wVisibility; }
            internal set
            {
                if (_wVisibility == value)
                {
                    return;
                }
                _wVisibility = value;
                this.OnPropertyChanged(nameof(WVisibility));
            }
        }

        public ColorControlViewModel(byte channel, IDgsxDevice device)
        {
            _device = device;
            this.Channel = channel;
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The debouncer is created on the first channel change, not in the constructor, and
        /// Dispose releases it.
        /// </summary>
        private void ScheduleColorValueSet()
        {
            if (_colorStatusDebouncer == null)
            {
                _colorStatusDebouncer = new Debouncer(TimeSpan.FromMilliseconds(Consts.DebounceTimeInMiliseconds));
            }
            _colorStatusDebouncer.ScheduleAction(SetColorLogic);
        }

        private void SetColorLogic()
        {
            if (SelectedItem == null)
            {
                return;
            }

            // The type is computed before the null check but is only used when a send happens.
            ColorConfig colorConfig = ConfigurationHelpers.GetItemConfiguration(Channel, SelectedItem.Number, SelectedItem.Type, _device).ColorConfig;
            GroupOrDevice type = SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device;
            if (colorConfig == null)
            {
                return;
            }

            // Other color types, or a missing configuration, result in no send.
            if (colorConfig.ColorType == ColorType.WhiteAndRgb || colorConfig.ColorType == ColorType.WhiteAndRgbW)
            {
                // White is sent only for WhiteAndRgbW and is 0 for WhiteAndRgb. W is cast to byte
                // first, so values above 255 wrap. For example, 300 becomes 44.
                byte whiteValue = colorConfig.ColorType == ColorType.WhiteAndRgbW ? (byte)this.W : (byte)0;
                // Scales a 0..100 percentage to 0..255 and truncates. For example, W=50 gives
                // 0.5*255=127.5, which becomes 127.
                whiteValue = (byte)(((double)whiteValue / 100) * 255);
                // Order is red, green, blue, white. R, G and B are cast to byte, so out-of-range
                // values wrap.
                byte[] colors = new byte[] { (byte)this.R, (byte)this.G, (byte)this.B, whiteValue };
                _device.SetColorValue(Channel, SelectedItem.Number, type, colorConfig.ColorType, colors);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _colorStatusDebouncer?.Dispose();
            _colorStatusDebouncer = null;
        }
    }
}
