// Stand-in for the Panuon.UI.Silver package, which NuGet does not serve here: only the members FileClassify calls.
using System.Windows;

namespace Panuon.UI.Silver
{
    /// <summary>
    /// Root of every FileClassify window; here a plain WPF window.
    /// </summary>
    public class WindowX : Window
    {
    }
}
