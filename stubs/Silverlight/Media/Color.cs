// Stand-in for Silverlight's System.Windows.Media.Color and Colors (headless).
using System.Globalization;

namespace System.Windows.Media
{
    /// <summary>
    /// There is no ToString override here, so the text is the type name, unlike Silverlight, which
    /// gives an #AARRGGBB string.
    /// </summary>
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        // XAML colour text: a known colour name (any case), #AARRGGBB, #RRGGBB, #ARGB or #RGB.
        internal static Color Parse(string text)
        {
            text = text.Trim();
            if (!text.StartsWith("#"))
            {
                var known = System.Drawing.Color.FromName(text);
                if (!known.IsKnownColor || known.IsSystemColor)
                    throw new FormatException("Unknown colour name: " + text);
                return FromArgb(known.A, known.R, known.G, known.B);
            }
            string hex = text.Substring(1);
            if (hex.Length <= 4)
                hex = string.Concat(Array.ConvertAll(hex.ToCharArray(), c => new string(c, 2)));
            uint v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return FromArgb(hex.Length == 6 ? (byte)255 : (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.A == b.A && a.R == b.R && a.G == b.G && a.B == b.B;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is Color && (Color)o == this;
        }

        public override int GetHashCode()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }
    }

    /// <summary>
    /// Only seven of Silverlight's named colours; Black, Gray, Transparent and the rest are absent
    /// in this stub.
    /// </summary>
    public sealed class Colors
    {
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
        public static Color Magenta { get { return Color.FromArgb(255, 255, 0, 255); } }
        public static Color Orange { get { return Color.FromArgb(255, 255, 165, 0); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Yellow { get { return Color.FromArgb(255, 255, 255, 0); } }
    }
}
