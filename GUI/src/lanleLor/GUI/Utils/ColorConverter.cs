/*
 * Converts one colour between RGB (0-255 per channel) and HSV (hue in degrees 0-360, saturation
 * and value as fractions 0-1). Setting a channel of one model recomputes the other model from the
 * model just set, so an object initializer of either R, G, B or H, S, V yields the matching other
 * three.
 */
using System;

namespace lanleLor.GUI.Utils
{
    public class ColorConverter
    {
        private byte _r;
        private byte _g;
        private byte _b;
        private double _h;
        private double _s;
        private double _v;

        public byte R
        {
            get => _r;
            set { _r = value; UpdateHsv(); }
        }

        public byte G
        {
            get => _g;
            set { _g = value; UpdateHsv(); }
        }

        public byte B
        {
            get => _b;
            set { _b = value; UpdateHsv(); }
        }

        public double H
        {
            get => _h;
            set { _h = value; UpdateRgb(); }
        }

        public double S
        {
            get => _s;
            set { _s = value; UpdateRgb(); }
        }

        public double V
        {
            get => _v;
            set { _v = value; UpdateRgb(); }
        }

        private void UpdateHsv()
        {
            double r = _r / 255.0, g = _g / 255.0, b = _b / 255.0;
            var max = Math.Max(r, Math.Max(g, b));
            var min = Math.Min(r, Math.Min(g, b));
            var delta = max - min;

            _v = max;
            _s = max == 0 ? 0 : delta / max;

            if (delta == 0)
                _h = 0;
            else if (max == r)
                _h = 60 * (((g - b) / delta + 6) % 6);
            else if (max == g)
                _h = 60 * ((b - r) / delta + 2);
            else
                _h = 60 * ((r - g) / delta + 4);
        }

        private void UpdateRgb()
        {
            var hue = (_h % 360 + 360) % 360;
            var chroma = _v * _s;
            var x = chroma * (1 - Math.Abs(hue / 60 % 2 - 1));
            var m = _v - chroma;

            double r, g, b;
            if (hue < 60) { r = chroma; g = x; b = 0; }
            else if (hue < 120) { r = x; g = chroma; b = 0; }
            else if (hue < 180) { r = 0; g = chroma; b = x; }
            else if (hue < 240) { r = 0; g = x; b = chroma; }
            else if (hue < 300) { r = x; g = 0; b = chroma; }
            else { r = chroma; g = 0; b = x; }

            _r = ToByte(r + m);
            _g = ToByte(g + m);
            _b = ToByte(b + m);
        }

        private static byte ToByte(double fraction)
        {
            return (byte) Math.Round(Math.Max(0, Math.Min(1, fraction)) * 255);
        }
    }
}
