/*
 * On startup the app stops if another copy of itself is running; otherwise it loads the JSON
 * configuration. Any startup exception is logged and shown to the user.
 */
using System;
using System.IO;
using System.Windows;

namespace FileClassify
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                base.OnStartup(e);
                // Counts the running processes whose name matches this executable's file name
                // without extension; more than one means another copy is running.
                if (System.Diagnostics.Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName)).Length > 1)
                {
                    MessageBox.Show("已有另一个程序在运行！", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    // Killing the process ends it at once, so the duplicate never loads
                    // configuration.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
                else
                {
                    LibCache.LoadConf();
                }
            }
            catch (System.Exception ex)
            {
                // After this catch, LibCache.Conf can still be null, which is why the settings
                // window creates it on demand.
                LogAdapter.ErrorLog(ex.ToString());
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
