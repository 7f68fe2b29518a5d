/*
 * Lists the manufacturer of each connected media device and, on confirm, stores the selected entry
 * in SelPhone and closes, so SelPhone holds the choice afterwards.
 */
using MediaDevices;
using Panuon.UI.Silver;
using System.Collections.Generic;
using System.Windows;

namespace FileClassify
{
    /// <summary>
    /// selectphone.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPhone : WindowX
    {
        /// <summary>
        /// 选中的品牌
        /// </summary>
        public string SelPhone { get; set; }

        /// <summary>
        /// init
        /// </summary>
        public SelectPhone(List<MediaDevice> devices)
        {
            InitializeComponent();
            List<MediaDevice> dev_list = MediaDevice.GetDevices() as List<MediaDevice>;
            ls_device.Items.Clear();
            dev_list.ForEach(s =>
            {
                // Only the manufacturer text is added, so two devices from one maker appear as
                // identical entries.
                ls_device.Items.Add(s.Manufacturer);
            });
        }

        private void btn_confirm_Click(object sender, RoutedEventArgs e)
        {
            // With no selection, SelPhone becomes null.
            SelPhone = ls_device.SelectedItem?.ToString();
            this.Close();
        }

        private void WindowX_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
