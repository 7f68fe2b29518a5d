// Stand-in for the Ookii.Dialogs.Wpf package, which NuGet does not serve here: only the members FileClassify calls.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    /// <summary>
    /// Hands on to WPF's own folder dialog.
    /// </summary>
    public class VistaFolderBrowserDialog
    {
        public bool Multiselect { get; set; }

        public string SelectedPath { get; set; }

        public bool? ShowDialog()
        {
            var dialog = new OpenFolderDialog { Multiselect = Multiselect };
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                SelectedPath = dialog.FolderName;
            }
            return result;
        }
    }
}
