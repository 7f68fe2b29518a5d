// Stand-in for the Panuon.UI.Silver package, which NuGet does not serve here: only the members FileClassify calls.
using System.Windows.Media;

namespace Panuon.UI.Silver.Core
{
    public static class ColorExtensions
    {
        /// <summary>
        /// "#5DBBEC" or a colour name to a Color.
        /// </summary>
        public static Color ToColor(this string color)
        {
            return (Color)ColorConverter.ConvertFromString(color);
        }

        public static Brush ToBrush(this Color color)
        {
            return new SolidColorBrush(color);
        }
    }
}
