// Stand-in for the Panuon.UI.Silver package, which NuGet does not serve here: only the members FileClassify calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Panuon.UI.Silver
{
    public interface IPendingHandler
    {
        void UpdateMessage(string message);

        void Close();
    }

    public class PendingBoxConfigurations
    {
        public Brush LoadingForeground { get; set; }

        public Brush ButtonBrush { get; set; }

        public bool Topmost { get; set; }
    }

    /// <summary>
    /// A small window over its owner that shows a caption and the latest message until it is
    /// closed.
    /// </summary>
    public static class PendingBox
    {
        public static IPendingHandler Show(string message, string caption, bool canCancel, Window owner, PendingBoxConfigurations configurations)
        {
            var text = new TextBlock { Text = message, MaxWidth = 400, TextWrapping = TextWrapping.Wrap };
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 6, Margin = new Thickness(0, 0, 0, 10), Foreground = configurations.LoadingForeground });
            panel.Children.Add(text);
            var window = new Window
            {
                Title = caption,
                Owner = owner,
                Topmost = configurations.Topmost,
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            window.Show();
            return new Handler(window, text);
        }

        private class Handler : IPendingHandler
        {
            private readonly Window window;
            private readonly TextBlock text;
            private bool closed;

            public Handler(Window window, TextBlock text)
            {
                this.window = window;
                this.text = text;
            }

            public void UpdateMessage(string message)
            {
                text.Text = message;
            }

            // The callers close the same box more than once, so only the first call closes it.
            public void Close()
            {
                if (closed)
                {
                    return;
                }
                closed = true;
                window.Close();
            }
        }
    }
}
