// Stand-in for the Panuon.UI.Silver package, which NuGet does not serve here: only the members FileClassify calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Panuon.UI.Silver
{
    /// <summary>
    /// A note that does not block its caller and closes itself after a number of seconds.
    /// </summary>
    public static class Notice
    {
        public static void Show(string message, string caption, int seconds, MessageBoxIcon icon)
        {
            var window = new Window
            {
                Title = caption,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowActivated = false,
                Topmost = true,
                Content = new TextBlock
                {
                    Text = icon + ": " + message,
                    Margin = new Thickness(16),
                    MaxWidth = 400,
                    TextWrapping = TextWrapping.Wrap,
                },
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(seconds) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                window.Close();
            };
            window.Show();
            timer.Start();
        }
    }
}
