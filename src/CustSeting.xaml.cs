using Ookii.Dialogs.Wpf;
using Panuon.UI.Silver;
using Panuon.UI.Silver.Core;
using System.Windows;
using System.Windows.Controls;

namespace FileClassify
{
    /// <summary>
    /// CustSeting.xaml 的交互逻辑
    /// </summary>
    public partial class CustSeting : WindowX
    {
        public CustSeting()
        {
            InitializeComponent();
        }

        private void WindowX_Loaded(object sender, RoutedEventArgs e)
        {
            // Conf can still be null if startup failed, so the box is then left empty.
            txt_pc_path.Text = LibCache.Conf?.PcWeChatPath;
        }

        private void btn_sel_pc_Click(object sender, RoutedEventArgs e)
        {
            VistaFolderBrowserDialog vistaFolderBrowserDialog = new VistaFolderBrowserDialog();
            vistaFolderBrowserDialog.Multiselect = false;
            // ShowDialog returns null or false on cancel; only an explicit true changes the
            // config.
            if (vistaFolderBrowserDialog.ShowDialog() == true)
            {
                // Conf is made here if startup left it null; the new folder is written to disk at
                // once.
                LibCache.Conf ??= new Config();
                LibCache.Conf.PcWeChatPath = vistaFolderBrowserDialog.SelectedPath;
                LibCache.SaveConf();
                txt_pc_path.Text = LibCache.Conf.PcWeChatPath;
            }
        }
    }
}
