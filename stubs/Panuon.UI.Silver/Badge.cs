// Stand-in for the Panuon.UI.Silver package, which NuGet does not serve here: only the members FileClassify calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Panuon.UI.Silver
{
    /// <summary>
    /// A count shown as text on a coloured background.
    /// </summary>
    public class Badge : TextBlock
    {
        public Badge()
        {
            Padding = new Thickness(10, 2, 10, 2);
            Margin = new Thickness(0, 4, 0, 0);
            HorizontalAlignment = HorizontalAlignment.Center;
            Background = new SolidColorBrush(Color.FromRgb(0x5D, 0xBB, 0xEC));
            Foreground = Brushes.White;
        }
    }
}
