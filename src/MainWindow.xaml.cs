/*
 * Sorts files received by the WeChat desktop client, or found on a connected phone, into category
 * folders under a configured save path. It counts them and shows the totals in text boxes and a
 * pie chart. Each button or window handler opens a pending box on the UI thread and then starts a
 * worker Task that calls GetWeChatDir, GetWechatUser and DutyPcFiles or DutyMbFiles. The workers
 * reach the UI only through Dispatcher.BeginInvoke, and they close the box held in pHandler when
 * they finish. The category comes from the first of five extension lists that contains the file's
 * extension; anything else goes to an "other" folder. Image .dat files on the PC are decoded with
 * a one-byte XOR key found by trial, and ClearRepeat moves files with equal MD5 within each
 * category folder into a subfolder.
 */
using LiveCharts;
using LiveCharts.Wpf;
using MediaDevices;
using Microsoft.Win32;
using Ookii.Dialogs.Wpf;
using Panuon.UI.Silver;
using Panuon.UI.Silver.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace FileClassify
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : WindowX
    {
        /// <summary>
        /// Progress box opened by the handler that started the current worker. Each handler
        /// replaces it before Task.Run, and the dispatched actions read the field only when they
        /// run, so UpdateMessage and Close act on whichever box is current at that moment.
        /// </summary>
        IPendingHandler pHandler;

        /// <summary>
        /// Names of the user folders directly under the PC path that contain a FileStorage
        /// subfolder. GetWechatUser rebuilds this list and DutyPcFiles walks it one user at a time.
        /// </summary>
        List<String> wechat_users = new List<string>(); //获取的wechat目录下的所有用户目录
        /// <summary>
        /// Running file count for the last scan or sort pass. DutyPcFiles and DutyMbFiles both
        /// reset it to zero at their start, and their completion notice reads it.
        /// </summary>
        long total_file = 0L;  //文件总数
        /// <summary>
        /// Chooses between DutyMbFiles and DutyPcFiles in btn_start_Click and btn_ref_Click.
        /// chk_type_Click sets it true only when it finds the phone download folder; a missing
        /// folder there or in DutyMbFiles sets it back to false.
        /// </summary>
        bool is_mobile; //模式是否是手机模式
        /// <summary>
        /// Device-side path of the phone download folder. chk_type_Click builds it from the
        /// device's first drive name, and DutyMbFiles lists files from it.
        /// </summary>
        string mb_root_path = string.Empty;   //手机的微信目录地址
        /// <summary>
        /// Manufacturer string chosen in the SelectPhone dialog. Devices are matched by equality
        /// with MediaDevice.Manufacturer, so the first device with that manufacturer is the one
        /// used.
        /// </summary>
        string sel_phone = string.Empty; //手机型号

        /// <summary>
        /// Category folders below LibCache.Conf.SavePath. Only DutyPcFiles assigns these fields,
        /// because DutyMbFiles and ClearRepeat use locals of the same names. The
        /// p_*_MouseLeftButtonDown handlers open these fields, so they stay empty until a PC pass
        /// has run.
        /// </summary>
        string doc_path = string.Empty;  //文档路径
        string pro_path = string.Empty;   //程序路径
        string media_path = string.Empty;   //媒体路径
        string rar_path = string.Empty;      //压缩路径
        string pic_path = string.Empty;      //图片路径
        string oth_path = string.Empty;      //其他路径

        /// <summary>
        /// Compared with the lowercased result of Path.GetExtension, dot included. The lists are
        /// checked in the order documents, programs, media, pictures, archives, and the first list
        /// that holds the extension picks the folder. An extension found in none of them goes to
        /// the other folder.
        /// </summary>
        List<string> doc_ext = new List<string>() { ".doc", ".xmind", ".docx", ".pdf", ".docm", ".dotx", ".dotm"
                                                   , ".dot", ".xps", ".mht", ".mhtml", ".rtf", ".txt", ".xml", ".odt"
                                                   ,".ppt", ".pptx", ".pptm", ".potx", ".potm", ".pot", ".thmx", ".ppsx"
                                                   , ".ppsm", ".pps", ".ppam", ".ppa", ".odp"
                                                   ,".xlsm", ".csv", ".xltx", ".xltm", ".xlt", ".dif", ".prm", ".slk"
                                                   , ".xlam", ".xla", ".ods" ,".xls", ".xlsx",".dwg",".yml",".json" };


        /// <summary>
        /// Program and installer extensions, checked right after the document list.
        /// </summary>
        List<string> pro_ext = new List<string>() { ".exe", ".bat", ".setup", ".msi", ".apk", ".dmg", ".rpm" };

        /// <summary>
        /// Video and audio extensions share this one list, so both kinds land in the same media
        /// folder and add to one count.
        /// </summary>
        List<string> media_ext = new List<string>() { ".mpeg", ".avi", ".navi", ".asf", ".mov", ".3gp", ".wmv" , ".divx", ".xvid" , ".rm", ".rmvb", ".flv"
                                                   , ".f4v", ".mp4", ".mkv", ".mp3", ".aac", ".wav", ".wma", ".cda", ".flac", ".m4a", ".mid", ".mka", ".mp2", ".mpa", ".mpc"
                                                   , ".ape", ".ofr", ".ogg", ".ra", ".wv" , ".tta" , ".ac3", ".dts"};

        /// <summary>
        /// Archive extensions, checked last, after the picture list.
        /// </summary>
        List<string> rar_ext = new List<string>() { ".rar", ".zip", ".7z", ".tar", ".iso", ".cab", ".bz", ".dar", ".car" };

        /// <summary>
        /// Picture extensions. The decoded .dat images in DutyPcFiles also add to pic_num and go to
        /// the picture folder, but they are never checked against this list.
        /// </summary>
        List<string> pic_ext = new List<string>() {".webp" , ".psd", ".bmp", ".pcx", ".tif", ".gif", ".jpeg", ".jpg", ".tga", ".exif", ".fpx", ".svg", ".pSd", ".cdr", ".pcd", ".dxf"
                                                   ,".ufo", ".eps", ".ai", ".png", ".hdri", ".raw", ".wmf", ".flic", ".emf", ".ico" ,".avif" ,".apng"};

        public MainWindow()
        {
            InitializeComponent();         
        }

        /// <summary>
        /// 获取本机PC端的微信目录地址
        /// </summary>
        private void GetWeChatDir()
        {
            // Looks up the PC client's save folder once. A path already in LibCache.Conf is kept;
            // otherwise the registry value is read, turned into a "WeChat Files" path, saved, and
            // the user list is built. Any exception, from registry access through saving, is
            // logged and shown as an error notice instead of escaping into the worker Task.
            try
            {
                // A folder set earlier by btn_set_Click or by a previous run takes priority over
                // the registry, so a manual choice survives restarts.
                if (!string.IsNullOrEmpty(LibCache.Conf?.PcWeChatPath)) return;  //地址存在则不检测

                // OpenSubKey returns null when the key is absent, and that null is read as the PC
                // client not being installed.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Tencent\\Wechat", true))
                {
                    if (key != null)
                    {
                        //得到注册表中的地址
                        using RegistryKey wechatKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Tencent\Wechat");
                        // CreateSubKey opens the key when it already exists, and the check above
                        // has just shown that it does, so this reads the same key as a writable
                        // handle.
                        string srcPath = wechatKey.GetValue("FileSavePath").ToString();

                        // The value is either the marker "MyDocument:", compared
                        // case-insensitively and standing for the user's Documents folder, or a
                        // folder path. "WeChat Files" is appended in both cases; for example, a
                        // value of D:\Data gives D:\Data\WeChat Files.
                        if (srcPath.ToLower() == "mydocument:")
                        {                         

                            srcPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "WeChat Files");
                            LibCache.Conf.PcWeChatPath = srcPath;
                        }
                        else
                        {
                            srcPath = Path.Combine(srcPath, "WeChat Files");                               
                            LibCache.Conf.PcWeChatPath = srcPath;
                        }

                        // The path is saved before the user list is built, because GetWechatUser
                        // reads LibCache.Conf.PcWeChatPath rather than a local.
                        LibCache.SaveConf();
                        // The Loaded handler calls GetWechatUser again after this method. The list
                        // is cleared at the start of every call, so the second call rebuilds it
                        // instead of adding to it.
                        GetWechatUser();   //获取所有用户
                    }
                    else
                    {
                        // This method runs on a worker Task, so the notice is posted to the UI
                        // thread. The Process.Start below runs on the worker at once, without
                        // waiting for the notice.
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            Notice.Show("您的电脑尚未安装微信PC版", "无微信", 3, MessageBoxIcon.Warning);
                        }));

                        //尚未安装，跳转到电脑微信官网
                        Process.Start(new ProcessStartInfo("https://pc.weixin.qq.com/") { UseShellExecute = true }); 
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log. The notice shows the configured path,
                // which may still be empty if the failure came before the path was set.
                LogAdapter.ErrorLog(ex.ToString(),"GetWeChatDir");
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    Notice.Show("微信目录读取失败，"+LibCache.Conf.PcWeChatPath, "致命错误", 3,MessageBoxIcon.Error);
                }));               
            }
        }


        /// <summary>
        /// 获取用户目录列表
        /// </summary>
        private void GetWechatUser()
        {
            // The list is emptied before each scan, so calls from loading, the settings dialogs
            // and path changes each leave only the users present now.
            if (wechat_users == null) wechat_users = new List<string>(); 
            wechat_users.Clear();

           string srcPath = LibCache.Conf.PcWeChatPath;

            // When the configured folder is missing, the list stays empty, and the next
            // DutyPcFiles pass scans no users and reports zero files.
            if (!System.IO.Directory.Exists(LibCache.Conf.PcWeChatPath)) return;

            // A folder picked by hand may be the parent of "WeChat Files"; the suffix is added and
            // saved so later paths are built the same way. A folder without that subfolder is
            // listed as it is.
            if (!LibCache.Conf.PcWeChatPath.ToLower().EndsWith("wechat files") && System.IO.Directory.Exists(Path.Combine(LibCache.Conf.PcWeChatPath, "WeChat Files")))
            {
                srcPath= Path.Combine(LibCache.Conf.PcWeChatPath,"WeChat Files") ;
                LibCache.Conf.PcWeChatPath = srcPath ;
                LibCache.SaveConf();
            }                       

            // Only direct subfolders are listed. Each one is a candidate user folder and is
            // filtered below.
            var us = System.IO.Directory.GetDirectories(srcPath);
            foreach (var u in us)
            {
                var dn = System.IO.Path.GetFileName(u);
                // These three fixed names are skipped by an exact, case-sensitive comparison. Any
                // other folder counts as a user only if it has a FileStorage subfolder.
                if (dn != "All Users" && dn != "Applet" && dn != "Plugins")
                {
                    // Built from the configured path rather than from srcPath. The two are equal
                    // here, because the suffix step above writes srcPath back to the configuration
                    // whenever it changes it.
                    var filePath = System.IO.Path.Combine(LibCache.Conf.PcWeChatPath, dn, "FileStorage");
                    if (System.IO.Directory.Exists(filePath))
                    {
                        if (!wechat_users.Contains(dn)) wechat_users.Add(dn); 
                    }
                }
            }
        }

        /// <summary>
        /// With isCount true, only counts and shows totals; with isCount false, files are copied
        /// when isCopy is true and moved when it is false. Runs on a worker thread, so every UI
        /// change goes through the Dispatcher.
        /// </summary>
        private void DutyPcFiles(bool isCount = true, bool isCopy = true)
        {
            // Counts are kept per category in locals, so the five-digit prefix on copied names
            // restarts at 1 on every pass. The six folders are created up front so that every
            // branch below has an existing target.
            try
            {
                total_file = 0L ; //总文件数量
                int pro_num = 0, doc_num = 0, pic_num = 0, media_num = 0, rar_num = 0, oth_num = 0;

                // Stored in fields so the p_*_MouseLeftButtonDown handlers can open these folders
                // after the pass ends.
                doc_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "文档");
                pro_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "程序");
                media_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "媒体");
                rar_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "压缩包");
                pic_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "图片");
                oth_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "其他");

                if (!System.IO.Directory.Exists(doc_path)) System.IO.Directory.CreateDirectory(doc_path);
                if (!System.IO.Directory.Exists(pro_path)) System.IO.Directory.CreateDirectory(pro_path);
                if (!System.IO.Directory.Exists(media_path)) System.IO.Directory.CreateDirectory(media_path);
                if (!System.IO.Directory.Exists(rar_path)) System.IO.Directory.CreateDirectory(rar_path);
                if (!System.IO.Directory.Exists(pic_path)) System.IO.Directory.CreateDirectory(pic_path);
                if (!System.IO.Directory.Exists(oth_path)) System.IO.Directory.CreateDirectory(oth_path);

                foreach (var user in wechat_users)
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // The user name is captured per loop iteration, so each queued message
                        // shows its own user even though the UI thread runs it later.
                        pHandler.UpdateMessage("查找用户"+ user+"文件列表...");
                    }));
                    // Only FileStorage\File is searched, one subfolder level down. Files lying
                    // directly in File, or nested deeper than one level, are not visited.
                    string directoryPath = System.IO.Path.Combine(LibCache.Conf.PcWeChatPath, user, "FileStorage", "File"); //文件地址
                    var dates = System.IO.Directory.GetDirectories(directoryPath);

                    foreach(var d in dates)
                    {
                        // GetFiles without a SearchOption returns only the top level of each
                        // subfolder, and the "*.*" pattern matches every name.
                        var files = System.IO.Directory.GetFiles(d,"*.*");
                        foreach (var f in files)
                        {
                            // The file may be gone between listing and processing; such a file is
                            // neither counted nor handled.
                            if (System.IO.File.Exists(f))
                            {
                                total_file++;

                                string src_fileName = System.IO.Path.GetFileName(f);

                                // Lowercased so that ".PDF" and ".pdf" both match the lowercase
                                // lists.
                                var ext = System.IO.Path.GetExtension(f).ToLower();
                                string desPath = string.Empty;
                                int ex_index = 0;


                                // One progress action is posted per file, so the UI thread
                                // receives as many actions as there are files.
                                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    string et = isCount ? "扫描" : "整理";
                                    pHandler.UpdateMessage("正在"+ et+src_fileName );
                                }));


                                // The category counter is incremented before it is used as the
                                // index, so the first document of a pass is numbered 1.
                                if (doc_ext.Contains(ext))
                                {
                                    doc_num++;
                                    desPath = doc_path;
                                    ex_index = doc_num;
                                }
                                else if (pro_ext.Contains(ext))
                                {
                                    pro_num++;
                                    desPath = pro_path;
                                    ex_index = pro_num;
                                }
                                else if (media_ext.Contains(ext))
                                {
                                    media_num++;
                                    desPath = media_path;
                                    ex_index = media_num;
                                }
                                else if (pic_ext.Contains(ext))
                                {
                                    pic_num++;
                                    desPath = pic_path;
                                    ex_index = pic_num;
                                }
                                else if (rar_ext.Contains(ext))
                                {
                                    rar_num++;
                                    desPath = rar_path;
                                    ex_index = rar_num;
                                }
                                else
                                {
                                    oth_num++;
                                    desPath = oth_path;
                                    ex_index = oth_num;
                                }

                                // In count mode nothing below runs, so a scan only changes the
                                // numbers and the chart.
                                if (!isCount)
                                {                                  

                                    // A source file that another process holds open without read
                                    // sharing is skipped with a warning, yet it has already been
                                    // counted above.
                                    if (!MyCommon.IsOccupied(f))
                                    {
                                        //其他文件放存到对应目录
                                        if (!System.IO.Directory.Exists(desPath)) System.IO.Directory.CreateDirectory(desPath);
                                        // The category number is padded to five digits in front of
                                        // the original name, so equal names from different date
                                        // folders get distinct targets. For example, the 7th
                                        // document report.pdf becomes 00007_report.pdf; D5 only
                                        // sets a minimum width, so the 123456th would become
                                        // 123456_report.pdf.
                                        string fp = System.IO.Path.Combine(desPath, string.Format("{0:D5}_{1}", ex_index, src_fileName));
                                        if (isCopy)
                                        {
                                            // File.Copy with overwrite does not replace a
                                            // read-only target, so that flag is cleared first. A
                                            // file left by an earlier pass with the same number
                                            // and name is then replaced.
                                            if (System.IO.File.Exists(fp))
                                                System.IO.File.SetAttributes(fp, System.IO.File.GetAttributes(fp) & ~FileAttributes.ReadOnly); //去掉只读属性

                                            System.IO.File.Copy(f, fp, true);
                                        }
                                        else
                                        {
                                            // Before moving, the target is also checked for being
                                            // held by another process. A held target is skipped
                                            // with a warning and the source stays in place.
                                            if (!MyCommon.IsOccupied(fp))
                                            {
                                                if (System.IO.File.Exists(fp))
                                                    System.IO.File.SetAttributes(fp, System.IO.File.GetAttributes(fp) & ~FileAttributes.ReadOnly); //去掉只读属性

                                                // The three-argument Move replaces an existing
                                                // target and removes the file from the client's
                                                // folder.
                                                System.IO.File.Move(f, fp, true);
                                            }
                                            else
                                            {
                                                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                                {
                                                    Notice.Show("目标文件夹存在" + src_fileName + "文件，且被占用，跳过", "文件整理", 3, MessageBoxIcon.Warning);
                                                }));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                        {
                                            Notice.Show("微信文件夹"+ src_fileName+"被占用，跳过" , "文件整理", 3, MessageBoxIcon.Warning);
                                        }));
                                    }
                                }

                            }
                        }
                    }

                    // The image .dat files of each user are handled after that user's ordinary
                    // files, and the key search runs once per user.
                    List<string> images = GetPcWeChatEnImage(user) ;
                    if (images != null && images.Count > 0)
                    {
                        // One key, taken from the first file whose header decodes to a known image
                        // type, is used for all of this user's images. CalcEnImageKey returns zero
                        // when no header matched, and this branch treats that as no key.
                        byte key = CalcEnImageKey(images);
                        if (key != 0x00)
                        {
                            // Images continue the picture numbering, because pic_num carries on
                            // from the ordinary pictures counted above.
                            foreach (var f in images)
                            {
                                if (System.IO.File.Exists(f))
                                {
                                    total_file++;
                                    pic_num++;

                                    string src_fileName = System.IO.Path.GetFileName(f);

                                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                    {
                                        string et = isCount ? "扫描" : "整理";
                                        pHandler.UpdateMessage("正在" + et + src_fileName);
                                    }));

                                    // In count mode every existing .dat image counts as a picture
                                    // without being read.
                                    if (!isCount)
                                    {
                                        if (!MyCommon.IsOccupied(f))
                                        {
                                            if (!System.IO.Directory.Exists(pic_path)) System.IO.Directory.CreateDirectory(pic_path);

                                            if (isCopy)
                                            {
                                                // The whole file is read into memory and XORed in
                                                // place, and the extension is taken from the decoded
                                                // bytes; ".dat" is kept when no known header
                                                // matches. For example, 1a2b.dat that decodes to a
                                                // JPEG header as the 5th picture is written as
                                                // 00005_1a2b.jpg.
                                                var newdata = DeImageFile(System.IO.File.ReadAllBytes(f), key);
                                                var fileExt = CheckEnImageType(newdata);
                                                var newfileName = System.IO.Path.GetFileNameWithoutExtension(src_fileName) + fileExt;
                                                var desfilePath = System.IO.Path.Combine(pic_path, string.Format("{0:D5}_{1}", pic_num, newfileName));
                                                // WriteAllBytes replaces an existing target; only a
                                                // target held by another process is skipped.
                                                if (!MyCommon.IsOccupied(desfilePath))
                                                    System.IO.File.WriteAllBytes(desfilePath, newdata);
                                                else
                                                {
                                                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                                    {
                                                        Notice.Show("目标文件夹存在" + src_fileName + "文件，且被占用，跳过", "文件整理", 3, MessageBoxIcon.Warning);
                                                    }));
                                                }
                                            }
                                            else
                                            {
                                                // Move mode decodes the same way and deletes the
                                                // encrypted source only after the decoded file is
                                                // written. If the write throws, the source remains.
                                                var newdata = DeImageFile(System.IO.File.ReadAllBytes(f), key);
                                                var fileExt = CheckEnImageType(newdata);
                                                var newfileName = System.IO.Path.GetFileNameWithoutExtension(src_fileName) + fileExt;
                                                var desfilePath = System.IO.Path.Combine(pic_path, string.Format("{0:D5}_{1}", pic_num, newfileName));
                                                if (!MyCommon.IsOccupied(desfilePath))
                                                {
                                                    System.IO.File.WriteAllBytes(desfilePath, newdata);
                                                    System.IO.File.Delete(f);
                                                }
                                                else
                                                {
                                                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                                    {
                                                        Notice.Show("目标目录存在" + src_fileName + "文件，且被占用，跳过", "文件整理", 3, MessageBoxIcon.Warning);
                                                    }));                                                   
                                                }
                                            }
                                        }
                                        else
                                        {
                                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                            {
                                                Notice.Show("微信文件" + src_fileName + "被占用，跳过", "文件整理", 3, MessageBoxIcon.Warning);
                                            }));
                                        }

                                    }
                                }
                            }

                            
                        }
                        else
                        {
                            // With no key found, this user's images are skipped. The user's
                            // ordinary files have already been handled by then.
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                Notice.Show("未找到微信图片解密密钥，跳过图片", "文件整理", 3, MessageBoxIcon.Warning);
                            }));
                        }
                    }
                }

                // The counters are captured by this action and are not changed after the loop, so
                // the UI thread shows the final values.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    p_doc.Text = doc_num.ToString();
                    p_media.Text = media_num.ToString();
                    p_oth.Text = oth_num.ToString();
                    p_pic.Text = pic_num.ToString();
                    p_pro.Text = pro_num.ToString();
                    p_rar.Text = rar_num.ToString();

                    ChartValues<int> docs = new ChartValues<int>() { doc_num };
                    ChartValues<int> pros = new ChartValues<int> { pro_num };
                    ChartValues<int> rars = new ChartValues<int> { rar_num };
                    ChartValues<int> oths = new ChartValues<int> { oth_num };
                    ChartValues<int> pics = new ChartValues<int> { pic_num };
                    ChartValues<int> medias = new ChartValues<int> { media_num };

                    // Each category is a separate one-value PieSeries, so the slice sizes are the
                    // six counts relative to each other.
                    pipChart.Series = new SeriesCollection() {
                    new PieSeries { Values = docs, Title = "文档" ,DataLabels= true},
                    new PieSeries { Values = pros,Title = "程序",DataLabels= true },
                    new PieSeries { Values = rars,Title="压缩包",DataLabels= true},
                    new PieSeries { Values = pics,Title="图片",DataLabels= true},
                    new PieSeries { Values = medias,Title="媒体",DataLabels= true},
                    new PieSeries { Values = oths,Title="其他" ,DataLabels= true}
                   };

                    // Closes the progress box that the starting handler opened, then reports the
                    // total in a notice.
                    pHandler.Close();
                    string et =isCount? "扫描":"整理";
                    Notice.Show(string.Format("文件{0}完成，共{1}个文件。",et, total_file), et+"完成", 3, MessageBoxIcon.Success);
                }));
            }
            catch (Exception ex)
            {
                // Any exception stops the whole pass, including the remaining users. Files already
                // copied or moved stay where they are.
                LogAdapter.ErrorLog(ex.ToString(),"DutyPcFiles");
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    pHandler.Close();
                    Notice.Show(ex.Message, "错误", 3, MessageBoxIcon.Error);
                }));
            }
        }


        /// <summary>
        /// Phone counterpart of DutyPcFiles with the same isCount and isCopy meaning; files are
        /// downloaded over MTP instead of copied on disk.
        /// </summary>
        private void DutyMbFiles(bool isCount = true, bool isCopy = true)
        {
            // Connects to the device whose Manufacturer equals sel_phone, lists mb_root_path, and
            // sorts each file as DutyPcFiles does before reporting the counts. The using block
            // disposes the device on every exit path, including the early return and exceptions.
            try
            {
                total_file = 0L; //总文件数量
                int pro_num = 0, doc_num = 0, pic_num = 0, media_num = 0, rar_num = 0, oth_num = 0;

                // Devices are queried again here instead of reusing the list from chk_type_Click,
                // so a phone unplugged since it was chosen is reported as not connected.
                using (var device = MediaDevice.GetDevices().FirstOrDefault(t => t.Manufacturer == sel_phone))
                {
                    if (device == null)
                    {
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            pHandler.Close();
                            Notice.Show("未检测到手机连接！", "连接失败", 3, MessageBoxIcon.Error);
                        }));
                    }
                    else
                    {
                        device.Connect();

                        // A missing folder resets the mode to PC and ends the pass; leaving the
                        // using block disconnects the device.
                        if (!device.DirectoryExists(mb_root_path))
                        {
                            is_mobile = false;

                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                pHandler.Close();
                                chk_type.IsChecked = false;
                                Notice.Show("手机目录不存在,请选择文件传输模式", "无效目录", 3, MessageBoxIcon.Warning);
                            }));
                            return;
                        }

                        // These locals shadow the path fields, so after a phone pass the
                        // folder-open handlers still use the paths from the last PC pass.
                        string   doc_path =Path.Combine(LibCache.Conf.SavePath, "文档");
                        string pro_path = Path.Combine(LibCache.Conf.SavePath, "程序");
                        string media_path = Path.Combine(LibCache.Conf.SavePath, "媒体");
                        string   rar_path = Path.Combine(LibCache.Conf.SavePath, "压缩包");
                        string pic_path = Path.Combine(LibCache.Conf.SavePath, "图片");
                        string oth_path = Path.Combine(LibCache.Conf.SavePath, "其他");

                        if (!System.IO.Directory.Exists(doc_path)) System.IO.Directory.CreateDirectory(doc_path);
                        if (!System.IO.Directory.Exists(pro_path)) System.IO.Directory.CreateDirectory(pro_path);
                        if (!System.IO.Directory.Exists(media_path)) System.IO.Directory.CreateDirectory(media_path);
                        if (!System.IO.Directory.Exists(rar_path)) System.IO.Directory.CreateDirectory(rar_path);
                        if (!System.IO.Directory.Exists(pic_path)) System.IO.Directory.CreateDirectory(pic_path);
                        if (!System.IO.Directory.Exists(oth_path)) System.IO.Directory.CreateDirectory(oth_path);


                        // Files are listed once before the loop, and each is checked again with
                        // FileExists before it is counted.
                        var files = device.GetFiles(mb_root_path);

                        foreach (var f in files)
                        {
                            if (device.FileExists(f))
                            {
                                total_file++;

                                string src_fileName = System.IO.Path.GetFileName(f);

                                var ext = System.IO.Path.GetExtension(f).ToLower();
                                string desPath = string.Empty;
                                int ex_index = 0;


                                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    string et = isCount ? "扫描" : "整理";
                                    pHandler.UpdateMessage("正在"+ et+ src_fileName );
                                }));

                                if (doc_ext.Contains(ext))
                                {
                                    doc_num++;
                                    desPath = doc_path;
                                    ex_index = doc_num;
                                }
                                else if (pro_ext.Contains(ext))
                                {
                                    pro_num++;
                                    desPath = pro_path;
                                    ex_index = pro_num;
                                }
                                else if (media_ext.Contains(ext))
                                {
                                    media_num++;
                                    desPath = media_path;
                                    ex_index = media_num;
                                }
                                else if (pic_ext.Contains(ext))
                                {
                                    pic_num++;
                                    desPath = pic_path;
                                    ex_index =pic_num;
                                }
                                else if (rar_ext.Contains(ext))
                                {
                                    rar_num++;
                                    desPath = rar_path;
                                    ex_index = rar_num;
                                }
                                else
                                {
                                    oth_num++;
                                    desPath = oth_path;
                                    ex_index = oth_num;
                                }

                                // In count mode nothing is downloaded or deleted.
                                if (!isCount)
                                {
                                    //其他文件放存到对应目录
                                    if (!System.IO.Directory.Exists(desPath)) System.IO.Directory.CreateDirectory(desPath);
                                    // Uses the same five-digit naming as the PC pass; for example,
                                    // the 2nd archive a.zip becomes 00002_a.zip.
                                    string fp = System.IO.Path.Combine(desPath, string.Format("{0:D5}_{1}", ex_index, src_fileName));                                 

                                    // Only the local target can be checked for being held, since
                                    // the source is on the device.
                                    if (!MyCommon.IsOccupied(fp))
                                    {
                                        var info = device.GetFileInfo(f);
                                        var fileSize = info.Length;

                                        // The file is deleted on the device only after
                                        // DownloadFile returns, and only in move mode. A download
                                        // that throws goes to the catch, and the source stays on
                                        // the phone.
                                        device.DownloadFile(f, fp);

                                        //移动
                                        if(!isCopy)
                                            device.DeleteFile(f);
                                    }
                                    else
                                    {
                                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                        {
                                            Notice.Show("目标文件夹存在" + src_fileName + "文件，且被占用，跳过", "文件整理", 3, MessageBoxIcon.Warning);
                                        }));
                                    }                                    
                                }
                            }
                        }


                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            p_doc.Text = doc_num.ToString();
                            p_media.Text = media_num.ToString();
                            p_oth.Text = oth_num.ToString();
                            p_pic.Text = pic_num.ToString();
                            p_pro.Text = pro_num.ToString();
                            p_rar.Text = rar_num.ToString();  

                            ChartValues<int> docs = new ChartValues<int>() { doc_num };
                            ChartValues<int> pros = new ChartValues<int> { pro_num };
                            ChartValues<int> rars = new ChartValues<int> { rar_num };
                            ChartValues<int> oths = new ChartValues<int> { oth_num };
                            ChartValues<int> pics = new ChartValues<int> { pic_num };
                            ChartValues<int> medias = new ChartValues<int> { media_num };

                            pipChart.Series = new SeriesCollection() {
                    new PieSeries { Values = docs, Title = "文档" ,DataLabels= true},
                    new PieSeries { Values = pros,Title = "程序",DataLabels= true },
                    new PieSeries { Values = rars,Title="压缩包",DataLabels= true},
                    new PieSeries { Values = pics,Title="图片",DataLabels= true},
                    new PieSeries { Values = medias,Title="媒体",DataLabels= true},
                    new PieSeries { Values = oths,Title="其他" ,DataLabels= true}
                   };

                            pHandler.Close();
                            string et =isCount? "扫描":"整理";
                            Notice.Show(string.Format("文件{0}完成，共{1}个文件。",et, total_file), et + "完成", 3, MessageBoxIcon.Success);
                        }));

                        // Runs after the summary is queued. The early return and the catch skip
                        // it, and the device is then left to the using block's Dispose.
                        device.Disconnect();
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the PC pass, the notice shows the full exception text, stack trace
                // included.
                LogAdapter.ErrorLog(ex.ToString(),"DutyMbFiles");
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    pHandler.Close();
                    Notice.Show(ex.ToString(), "错误", 3, MessageBoxIcon.Error);
                }));
            }
        }


       private void ClearRepeat()
        {
            // Moves files with identical content into a subfolder of their category folder. Each
            // folder is compared only with itself, using the MD5 of the whole file, so equal files
            // in two different categories are not treated as duplicates.
            try
            {

                // Number of files sent to duplicate folders across all six categories. The final
                // message depends on whether it is zero.
                int total_rep = 0;
                string doc_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "文档");
                string pro_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "程序");
                string media_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "媒体");
                string rar_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "压缩包");
                string pic_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "图片");
                string oth_path = System.IO.Path.Combine(LibCache.Conf.SavePath, "其他");

                //如果不存在则创建文件夹
                if (!System.IO.Directory.Exists(doc_path)) System.IO.Directory.CreateDirectory(doc_path);
                if (!System.IO.Directory.Exists(pro_path)) System.IO.Directory.CreateDirectory(pro_path);
                if (!System.IO.Directory.Exists(media_path)) System.IO.Directory.CreateDirectory(media_path);
                if (!System.IO.Directory.Exists(rar_path)) System.IO.Directory.CreateDirectory(rar_path);
                if (!System.IO.Directory.Exists(pic_path)) System.IO.Directory.CreateDirectory(pic_path);
                if (!System.IO.Directory.Exists(oth_path)) System.IO.Directory.CreateDirectory(oth_path);


                List<string> pathList = new List<string>() { doc_path, pro_path, media_path, rar_path, pic_path, oth_path };

                foreach (var p in pathList)
                {
                    //获取去重列表 
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        pHandler.UpdateMessage("正在筛选重复文件，可能需要数分钟....");
                    }));
                    List<MyFileInfo> files = new List<MyFileInfo>();
                    // Only top-level files are listed, so the "重复文件" subfolder made by earlier
                    // runs is not scanned again.
                    string[] fileNames = System.IO.Directory.GetFiles(p);
                    for(int i = 0; i < fileNames.Length; i++)
                    {
                        string file = fileNames[i];
                        // Files held by another process are left out of the list completely, so
                        // they count neither as duplicates nor as the kept copy.
                        if (!MyCommon.IsOccupied(file))
                        {
                            // Each file is read in full to hash it, which is why this pass can
                            // take minutes on large folders.
                            files.Add(new MyFileInfo()
                            {
                                FileName = System.IO.Path.GetFileName(file),
                                FullPath = file,
                                Length = new FileInfo(file).Length,  //记录文件的大小
                                Md5 = MyCommon.GetFileMd5(file),
                            });
                        }
                        else
                        {
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                Notice.Show("文件" + System.IO.Path.GetFileName(file) + "被占用，跳过", "文件去重", 3, MessageBoxIcon.Warning);
                            }));
                        }
                    }
                    

                    //筛选重复
                    List<Tuple<int, string>> rep_file = files.GroupBy(s => s.Md5).Select(s => new Tuple<int,string>(s.Count(),s.Key)).Where(s=>s.Item1>1).ToList();
                    // Groups with more than one member are the duplicate sets; Item1 holds the
                    // group size and Item2 the hash. For example, hashes A, A, A, B give the
                    // single tuple (3, A).
                    if(rep_file != null && rep_file.Count > 0)
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            pHandler.UpdateMessage(string.Format("发现{0}组重复文件...", rep_file.Count));
                        }));


                    foreach(var rep_group in rep_file)
                    {
                        // The first file with the hash, in the order GetFiles returned, stays in
                        // place and the rest are moved. With three copies a, b and c, the files b
                        // and c move and total_rep grows by two.
                        List<MyFileInfo> extra_files = files.Where(s=>s.Md5==rep_group.Item2).Skip(1).ToList();
                        // The duplicate folder is created only in categories that have at least
                        // one duplicate group.
                        string rep_dir = p + @"\重复文件";
                        if (!System.IO.Directory.Exists(rep_dir)) System.IO.Directory.CreateDirectory(rep_dir);

                        extra_files.ForEach(s =>
                        {
                            total_rep++;
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                pHandler.UpdateMessage("正在移动" +s.FileName+ "...");
                            }));
                            if (!MyCommon.IsOccupied(s.FullPath))
                            {
                                string desFileName = System.IO.Path.Combine(rep_dir, s.FileName);
                                // Move with overwrite replaces any file of the same name already
                                // in the duplicate folder, such as one moved there by an earlier
                                // run.
                                System.IO.File.Move(s.FullPath, desFileName, true);
                            }
                            else
                            {
                                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    Notice.Show("文件" + s.FileName + "被占用，跳过", "文件去重", 3, MessageBoxIcon.Warning);
                                }));
                            }
                        });
                    }
                }


                // The count is captured after all six folders are processed, so the message
                // reports the total for the whole run.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {                   
                    if (total_rep == 0)
                        Notice.Show("清理完毕，未发现重复文件", "文件去重", 3, MessageBoxIcon.Success);
                    else
                        Notice.Show(string.Format("清理完毕，发现{0}个重复文件", total_rep), "文件去重", 3, MessageBoxIcon.Success);
                    pHandler.Close();
                }));
            }
            catch (Exception ex)
            {
                LogAdapter.ErrorLog(ex.ToString(),"ClearRepeat");
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    pHandler.Close();
                    Notice.Show(ex.Message, "错误", 3, MessageBoxIcon.Error);
                }));
            }
        }


        /// <summary>
        /// 获取本地微信加密图片位置
        /// </summary>
        /// <returns></returns>
        private List<string> GetPcWeChatEnImage(string user)
        {
            // Returns every .dat file at any depth under one user's FileStorage\Image. If that
            // folder does not exist, Directory.GetFiles throws and DutyPcFiles ends its pass in
            // its catch.
            string userPath = Path.Combine(LibCache.Conf.PcWeChatPath, user);
            string imagePath = Path.Combine(userPath, "FileStorage", "Image");
            var files = new List<string>();
            //查到存在dat后缀的文件
            files.AddRange(Directory.GetFiles(imagePath, "*.dat", SearchOption.AllDirectories));
            return files;
        }


       /// <summary>
       /// 计算加密密钥
       /// </summary>
       /// <param name="files"></param>
       /// <returns></returns>
        private byte CalcEnImageKey(List<string> files)
        {
            // Tries each file in turn until one yields a key. The first success is returned and
            // later files are not read.
            foreach (var file in files)
            {
                // Eight bytes cover the furthest index CheckEnImageType reads, which is 7. A file
                // shorter than that leaves the rest of the new buffer zero, because Read fills
                // only what it gets.
                byte[] header = new byte[8];
                byte result = 0x00;
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    stream.Read(header, 0, header.Length);
                }

                // Candidates run from 1 through 254. The byte counter stops below byte.MaxValue,
                // so it never wraps around, 255 is never tried, and 0 is not tried either.
                for (byte key = 0x01; key < byte.MaxValue; key++)
                {
                    // DeImageFile changes its argument in place, so each trial XORs a fresh copy
                    // of the header; reusing header would stack one key on top of the previous
                    // ones.
                    byte[] newByte = new byte[header.Length];
                    header.CopyTo(newByte, 0);
                    var newData = DeImageFile(newByte, key);
                    //对比文件头
                    var type = CheckEnImageType(newData);
                    // Any header recognised as an image type accepts the key. The first such key
                    // wins, so a later key that would also produce a signature is never tried.
                    if (type != ".dat")
                    {
                        result = key;
                        break;
                    }
                }

                // A file for which no key matched falls through to the next file.
                if (result != 0x00)
                {
                    return result;
                }
            }
            
            return 0x00;
        }

        
        /// <summary>
        /// 解码微信图片
        /// </summary>
        /// <param name="data">文件流</param>
        /// <param name="key">原始密匙</param>
        /// <returns></returns>
        private static byte[] DeImageFile(byte[] data, byte key)
        {
            // XOR with the same key both encodes and decodes, so applying it twice restores the
            // input: 0x12 ^ 0x34 = 0x26, and 0x26 ^ 0x34 = 0x12. The array passed in is changed
            // and then returned, so a caller that still needs the original must pass a copy.
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= key;
            }

            return data;
        }


        /// <summary>
        /// 获取文件类型
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string CheckEnImageType(byte[] data)
        {
            // Compares the leading bytes with a few fixed signatures and returns the matching
            // extension, or ".dat" when none matches. One branch reads index 7, so the callers
            // pass either the eight-byte header or a whole decoded file.
            switch (data[0])
            {
                case 0xFF:
                    if (data[1] == 0xD8 && data[2] == 0xFF)
                    {
                        return ".jpg";
                    }
                    break;
                case 0x89:
                    if (data[1] == 0x50 && data[2] == 0x4E && data[7] == 0x0A)
                    {
                        return ".png";
                    }
                    break;
                case 0x42:
                    if (data[1] == 0x4D)
                    {
                        return ".bmp";
                    }
                    break;
                case 0x47:
                    if (data[1] == 0x49 && data[2] == 0x46 && data[3] == 0x38 && data[5] == 0x61)
                    {
                        return ".gif";
                    }
                    break;
                case 0x49:
                    if (data[1] == 0x49 && data[2] == 0x2A && data[3] == 0x00)
                    {
                        return ".tif";
                    }
                    break;
                case 0x4D:
                    if (data[1] == 0x4D && data[2] == 0x2A && data[3] == 0x00)
                    {
                        return ".tif";
                    }
                    break;
                default:
                    break;
            }

            return ".dat";
        }






        /// <summary>
        /// 程序加载窗口 
        /// </summary>
        private void WindowX_Loaded(object sender, RoutedEventArgs e)
        {
            {
                // The box is shown on the UI thread before the worker starts, so pHandler is
                // already set when the worker's first dispatched message runs.
                var pConfig = new PendingBoxConfigurations()
                {
                    LoadingForeground = "#5DBBEC".ToColor().ToBrush(),
                    ButtonBrush = "#5DBBEC".ToColor().ToBrush(),
                    Topmost = false
                };

                this.pHandler = PendingBox.Show("正在电脑微信，请稍后....", "电脑微信", false, this, pConfig);
            }

            // Directory lookup, user listing and a count-only scan run in this order on one worker
            // thread. DutyPcFiles needs both the path and the user list that the two earlier calls
            // set.
            Task.Run(() =>
            {
                GetWeChatDir();   //获取PC端微信目录         
                GetWechatUser();   //获取微信用户列表
                DutyPcFiles(); //扫描pc端微信文件
            });                        
        }


        /// <summary>
        /// 关闭窗口则关闭程序
        /// </summary>
        private void WindowX_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Shutdown ends the whole application, so closing the main window also closes any
            // other window of the program.
            Application.Current.Shutdown();
        }


        /// <summary>
        /// 去重整理
        /// </summary>
        private void btn_start_Click(object sender, RoutedEventArgs e)
        {
            {
                var pConfig = new PendingBoxConfigurations()
                {
                    LoadingForeground = "#5DBBEC".ToColor().ToBrush(),
                    ButtonBrush = "#5DBBEC".ToColor().ToBrush(),
                    Topmost = false
                };

                this.pHandler = PendingBox.Show("正在整理文件，请稍后....", "文件整理", false, this, pConfig);
            }

            // The check box is read here on the UI thread because the worker may not touch
            // controls. A checked box means move, so copy is passed as its opposite.
            bool isCut =chk_cut.IsChecked.Value ;

            Task.Run(() =>
            {
                // is_mobile is read when the worker starts, so the mode set by the last
                // chk_type_Click decides whether PC or phone files are sorted.
                if (!is_mobile)
                {
                    DutyPcFiles(false, !isCut); //执行文件操作
                }
                else
                {
                    DutyMbFiles(false, !isCut); //执行文件操作
                }
            });

        }


        /// <summary>
        /// 打开整理目录
        /// </summary>
        private void btn_open_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("explorer.exe", LibCache.Conf.SavePath);
        }

        /// <summary>
        /// 设置微信目录
        /// </summary>
        private void btn_set_Click(object sender, RoutedEventArgs e)
        {
            VistaFolderBrowserDialog dir = new VistaFolderBrowserDialog(); //初始化一个文件夹的对话框（使用Ookii.Dialogs）
            dir.Multiselect = false; //设置成单选文件夹
            if (dir.ShowDialog() == true) //点击了确定按钮
            {
                // Creates a configuration object when none is loaded, so the chosen path has
                // somewhere to be stored and saved.
                LibCache.Conf ??= new Config();
                LibCache.Conf.PcWeChatPath  = dir.SelectedPath;
                Notice.Show("微信目录更换成功！\n"+ LibCache.Conf.PcWeChatPath, "提示", 3, MessageBoxIcon.Success);
                LibCache.SaveConf();
                // Runs on the UI thread. If the chosen folder contains a "WeChat Files" subfolder,
                // GetWechatUser switches the path to that subfolder and saves the configuration
                // again.
                GetWechatUser();   //获取微信用户列表
            }
        }

        /// <summary>
        /// 设置保存目录
        /// </summary>
        private void btn_dst_Click(object sender, RoutedEventArgs e)
        {
            VistaFolderBrowserDialog dir = new VistaFolderBrowserDialog(); //初始化一个文件夹的对话框（使用Ookii.Dialogs）
            dir.Multiselect = false; //设置成单选文件夹
            if (dir.ShowDialog() ==true) //点击了确定按钮
            {
                LibCache.Conf ??= new Config();
                // The category folders under the new path are created on the next pass, because
                // each pass creates any missing ones.
                LibCache.Conf.SavePath = dir.SelectedPath??"";
                LibCache.SaveConf();
                Notice.Show("保存目录更换成功！\n" + LibCache.Conf.SavePath, "提示", 3, MessageBoxIcon.Success);
            }
        }

        /// <summary>
        /// 切换微信模式
        /// </summary>
        private void chk_type_Click(object sender, RoutedEventArgs e)
        {
            // The check box has already toggled when Click runs, so true means the user has just
            // switched to phone mode.
            if (chk_type.IsChecked == true)
            {
                // The as-cast gives null unless GetDevices returns a List<MediaDevice>, and null
                // is handled the same way as no device.
                var devices = MediaDevice.GetDevices() as List<MediaDevice>;
                if(devices == null || devices.Count == 0)
                {
                    Notice.Show("未检测到手机连接！", "无设备", 3, MessageBoxIcon.Warning);
                    chk_type.IsChecked = false;
                    return;
                }
                else
                {
                    SelectPhone dialog = new SelectPhone(devices)
                    {
                        Topmost = true,
                    };
                    // ShowDialog blocks until the picker closes. An empty SelPhone means nothing
                    // was chosen, and the box is unchecked again further down.
                    dialog.ShowDialog();

                    if (!string.IsNullOrEmpty(dialog.SelPhone))
                    {
                        this.sel_phone = dialog.SelPhone;

                        {
                            var pConfig = new PendingBoxConfigurations()
                            {
                                LoadingForeground = "#5DBBEC".ToColor().ToBrush(),
                                ButtonBrush = "#5DBBEC".ToColor().ToBrush(),
                                Topmost = false
                            };

                            this.pHandler = PendingBox.Show("正在加载手机文件，请稍后....", "手机微信", false, this, pConfig);
                        }

                        Task.Run(() =>
                        {
                            try
                            {
                                if (devices == null || devices.Count == 0)
                                {
                                    is_mobile = false;
                                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                    {
                                        chk_type.IsChecked = false;
                                        pHandler.Close();
                                        Notice.Show("未检测到手机连接！", "连接失败", 3, MessageBoxIcon.Error);
                                    }));
                                }
                                else
                                {
                                    // The device is matched by Manufacturer in the list taken
                                    // before the dialog opened.
                                    using (var device = devices.FirstOrDefault(t=>t.Manufacturer == sel_phone))
                                    {
                                        if (device == null)
                                        {
                                            is_mobile = false;
                                            return;
                                        }
                                        device.Connect();

                                        // The phone path is built from the name of the first
                                        // storage drive the device reports.
                                        string mb_path = device.GetDrives()?.FirstOrDefault()?.Name??"";
                                        string rootPath = Path.Combine(mb_path, "Android", "data", "com.tencent.mm", "MicroMsg", "Download");

                                        if (!device.DirectoryExists(rootPath))
                                        {
                                            is_mobile = false;                                          

                                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                            {
                                                pHandler.Close();
                                                chk_type.IsChecked = false;
                                                Notice.Show("手机目录不存在,请选择文件传输模式", "无效目录", 3, MessageBoxIcon.Warning);
                                            }));
                                        }
                                        else
                                        {
                                            // mb_root_path is set before DutyMbFiles runs, because
                                            // that method lists files from it.
                                            is_mobile = true;
                                            mb_root_path = rootPath;

                                            // DutyMbFiles opens its own connection through a fresh
                                            // device query while this connection is still open.
                                            DutyMbFiles(); //扫描手机端微信文件
                                        }

                                        device.Disconnect();
                                    }

                                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                    {                                        
                                        pHandler.Close();
                                    }));
                                }

                            }
                            catch (Exception ex)
                            {
                                LogAdapter.ErrorLog(ex.ToString(),"chk_type_Click");
                                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    pHandler.Close();
                                    Notice.Show(ex.ToString(), "错误", 3, MessageBoxIcon.Error);
                                }));
                            }
                        });
                    }
                    else
                    {
                        chk_type.IsChecked = false;
                    }
                }
            }
            else
            {
                {
                    // Unchecking the box returns to PC mode and starts a count-only scan of the PC
                    // folder.
                    var pConfig = new PendingBoxConfigurations()
                    {
                        LoadingForeground = "#5DBBEC".ToColor().ToBrush(),
                        ButtonBrush = "#5DBBEC".ToColor().ToBrush(),
                        Topmost = false
                    };

                    this.pHandler = PendingBox.Show("正在电脑微信，请稍后....", "电脑微信", false, this, pConfig);
                }

                // Unlike the load handler, this path does not call GetWechatUser. GetWeChatDir
                // rebuilds the list only when no path was saved; otherwise the list from earlier
                // is reused.
                Task.Run(() =>
                {
                    GetWeChatDir();   //获取PC端微信目录                    
                    DutyPcFiles(); //扫描pc端微信文件
                });

                // Set on the UI thread right after the worker starts. DutyPcFiles does not read
                // this field, so the order does not affect that pass.
                is_mobile = false;

            }
        }

        /// <summary>
        /// 文件去重
        /// </summary>
        private void btn_repeat_Click(object sender, RoutedEventArgs e)
        {
            {
                var pConfig = new PendingBoxConfigurations()
                {
                    LoadingForeground = "#5DBBEC".ToColor().ToBrush(),
                    ButtonBrush = "#5DBBEC".ToColor().ToBrush(),
                    Topmost = false
                };

                this.pHandler = PendingBox.Show("正在筛选重复文件，可能需要数分钟....", "文件去重", false, this, pConfig);
            }

            // ClearRepeat runs on the worker and closes the box through the dispatcher when it
            // finishes or fails.
            Task.Run(() =>
            {
                ClearRepeat();
            });
        }

        /// <summary>
        /// 文件刷新
        /// </summary>
        private void btn_ref_Click(object sender, RoutedEventArgs e)
        {
            {
                var pConfig = new PendingBoxConfigurations()
                {
                    LoadingForeground = "#5DBBEC".ToColor().ToBrush(),
                    ButtonBrush = "#5DBBEC".ToColor().ToBrush(),
                    Topmost = false
                };

                this.pHandler = PendingBox.Show("正在刷新文件，请稍后....", "文件刷新", false, this, pConfig);
            }           

            Task.Run(() =>
            {
                // A count-only pass in the current mode. Apart from creating any missing category
                // folders, nothing on disk changes.
                if(!is_mobile) DutyPcFiles(); //扫描pc端微信文件
                else
                    DutyMbFiles(); //扫描手机端微信文件
            });         
        }

        /// <summary>
        /// 保存目录
        /// </summary>
        private void hy_Click(object sender, RoutedEventArgs e)
        {
            // Opens the save folder in Explorer; the path comes from the configuration, not from
            // the category fields.
            Process.Start("explorer.exe", LibCache.Conf.SavePath);
        }

        /// <summary>
        /// 微信目录
        /// </summary>
        private void wx_Click(object sender, RoutedEventArgs e)
        {
            // Opens the configured PC client folder, which GetWechatUser may have extended with
            // "WeChat Files".
            Process.Start("explorer.exe", LibCache.Conf.PcWeChatPath);
        }

        /// <summary>
        /// 关于
        /// </summary>
        private void btn_about_Click(object sender, RoutedEventArgs e)
        {
            // Modal, so the main window waits until the about window closes.
            AboutWindow about = new AboutWindow();
            about.ShowDialog();
        }

        /// <summary>
        /// 打开对应的文件统计目录
        /// </summary>
        private void p_doc_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // doc_path is set by DutyPcFiles and stays empty until a PC pass has run.
            Process.Start("explorer.exe", doc_path);
        }

        private void p_media_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("explorer.exe", media_path);
        }

        private void p_rar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("explorer.exe", rar_path);
        }

        private void p_pro_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("explorer.exe", pro_path);
        }

        private void p_oth_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("explorer.exe", oth_path);
        }

        private void p_pic_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("explorer.exe", pic_path);
        }

        /// <summary>
        /// 自定义设置
        /// </summary>
        private void btn_cust_Click(object sender, RoutedEventArgs e)
        {
            CustSeting cs = new CustSeting();
            cs.ShowDialog();
            // Runs after the modal dialog closes, rebuilding the user list from the configured
            // path so any change made in the dialog takes effect.
            GetWechatUser();   //获取微信用户列表
        }
    }
}
