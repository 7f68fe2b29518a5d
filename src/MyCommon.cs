using System;
using System.IO;
using System.Security.Cryptography;
using System.Linq;
using MediaDevices;

namespace FileClassify
{
    /// <summary>
    /// Static helpers shared by the scan, sort and duplicate passes: file hashing, a lock probe,
    /// size formatting and a device probe.
    /// </summary>
    public class MyCommon
    {
        /// <summary>
        /// 计算文件的 MD5 校验值
        /// </summary>
        /// <param name="fileName">文件地址</param>
        /// <returns>MD5 校验值</returns>
        public static String GetFileMd5(string fileName)
        {
            ///创建一个MD5CryptoServiceProvider对象
            ///也就是MD5码
            using MD5 provider = new MD5CryptoServiceProvider();
            ///创建一个文件流对象，以只读方式打开文件
            using FileStream fs= new FileStream(fileName,FileMode.Open, FileAccess.Read);

            //将文件转化为二进制流
            byte[] bytemd5 = provider.ComputeHash(fs);
            //给文件流编码
            string md5 = BitConverter.ToString(bytemd5);
            // BitConverter gives pairs joined by dashes, e.g. "0A-1B-..."; removing them leaves
            // the 32 upper-case hex characters used as the grouping key in ClearRepeat.
            md5 = md5.Replace("-","");
            //返回结果
            return md5;
        }

        public static bool IsOccupied(string file)
        { 
            try
            {
                // A path that does not exist is not occupied, so a destination not yet written
                // can be written.
                if (!File.Exists(file)) return false;
                // Opened for reading only, so a read-only file is not occupied; the open fails
                // while another stream holds the file without sharing it for reading.
                FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read); 
                fs.Close();
                return false;
            }
            catch (Exception ex)
            {
                // Any failure to open, whether a lock or a permission error, is logged and
                // reported as occupied rather than thrown.
                LogAdapter .ErrorLog(ex.ToString(),"IsOccupied");
                return true;
            }
        }


        /// <summary>
        /// 字节数大小转字符串（迅雷）
        /// </summary>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public static string FormatSize(Int64 fileSize)
        {
            // Negative sizes are rejected; zero falls through to the bytes branch and gives "0
            // bytes".
            if (fileSize < 0)
            {
                throw new ArgumentOutOfRangeException("fileSize");
            }
            else if (fileSize >= 1024 * 1024 * 1024)
            {
                // Thresholds use 1024 steps, e.g. 1073741824 gives "1.00 GB" and 1610612736 gives
                // "1.50 GB".
                return string.Format("{0:########0.00} GB", ((double)fileSize) / (1024 * 1024 * 1024));
            }
            else if (fileSize >= 1024 * 1024)
            {
                return string.Format("{0:####0.00} MB", ((double)fileSize) / (1024 * 1024));
            }
            else if (fileSize >= 1024)
            {
                // Two decimals are always shown, e.g. 1536 gives "1.50 KB"; 1023 stays in the
                // bytes branch as "1023 bytes".
                return string.Format("{0:####0.00} KB", ((double)fileSize) / 1024);
            }
            else
            {
                return string.Format("{0} bytes", fileSize);
            }
        }

        /// <summary>
        /// 获取U盘ID
        /// </summary>
        public static string GetUSBId()
        {
            // An empty string means the probe finished; any exception, including no matching
            // device, returns its message instead.
            try
            {
                var devices = MediaDevice.GetDevices().ToList(); 
                using var device = devices.FirstOrDefault(t => t.Manufacturer == "Xiaomi");

                {
                    {
                        // Connect only succeeds once the phone is unlocked.
                        device.Connect(); //手机解锁才可以连接 

                        if (!device.DirectoryExists("/storage/emulated/0/Android/data/"))
                        {
                            return "";
                        }
                    }
                }

                return "" ;
            }
            catch (Exception ex)
            {
                return ex.Message ;
            }
        }
    }
}
