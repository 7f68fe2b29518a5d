/*
 * Code-behind for a Panuon WindowX about window; its constructor only builds the layout defined in
 * the XAML.
 */
using Panuon.UI.Silver;
using Panuon.UI.Silver.Core;
using System.Windows;
using System.Windows.Controls;

namespace FileClassify
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : WindowX
    {
        public AboutWindow()
        {
            InitializeComponent();
        }
    }
}
