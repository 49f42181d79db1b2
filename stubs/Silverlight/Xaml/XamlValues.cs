// Stand-in for Silverlight's XAML type converters: attribute text to numbers, enums, colours, brushes, points, grid lengths, property paths.
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Media;

namespace System.Windows.Markup
{
    internal static class XamlValues
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        internal static object Convert(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(double))
                return text.Trim() == "Auto" ? double.NaN : double.Parse(text, Invariant);
            if (type.IsPrimitive)
                return System.Convert.ChangeType(text, type, Invariant);
            if (type == typeof(Color))
                return Color.Parse(text);
            if (type.IsAssignableFrom(typeof(SolidColorBrush)))
                return new SolidColorBrush(Color.Parse(text));
            if (type == typeof(PropertyPath))
                return new PropertyPath(text);
            if (type == typeof(GridLength))
            {
                text = text.Trim();
                return text == "Auto" ? new GridLength(1, GridUnitType.Auto)
                    : text.EndsWith("*") ? new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), Invariant), GridUnitType.Star)
                    : new GridLength(double.Parse(text, Invariant), GridUnitType.Pixel);
            }
            // Duration, RepeatBehavior, KeyTime, TimeSpan and the like convert through their own Parse.
            var parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse != null && type.IsAssignableFrom(parse.ReturnType))
                return parse.Invoke(null, new object[] { text });
            double[] n = Numbers(text);
            if (type == typeof(Point))
                return new Point(n[0], n[1]);
            if (type == typeof(PointCollection))
            {
                var points = new PointCollection();
                for (int i = 0; i + 1 < n.Length; i += 2)
                    points.Add(new Point(n[i], n[i + 1]));
                return points;
            }
            // Text with no case above and no static Parse(string) ends in FormatException, and bad
            // numbers throw from double.Parse, where Silverlight's parser reports a
            // XamlParseException.
            throw new FormatException("Cannot convert \"" + text + "\" to " + type);
        }

        static double[] Numbers(string text)
        {
            return text.Split(new[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, Invariant)).ToArray();
        }
    }
}
