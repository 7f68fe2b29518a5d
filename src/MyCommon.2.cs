using System;
using System.Security.Cryptography;
using System.IO;

namespace FileClassify
{
    /// <summary>
    /// 公共方法类
    /// </summary>
    public class MyCommon
    {
        /// <summary>
        /// 获取文件的md5数值
        /// </summary>
        /// <param name="filename">文件绝对路径</param>
        /// <returns>md5值</returns>
        public static string GetFileMd5(string filename)
        {
            using (var md5 = HashAlgorithm.Create("MD5"))
            {
                using (var stream = File.OpenRead(filename))
                {
                    // BitConverter yields uppercase byte pairs joined by dashes; stripping them
                    // and lowering gives 32 lowercase hex characters, so hashes compare as plain
                    // strings.
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
                }
            }
        }


        /// <summary>
        /// 判断该文件是否被占用,false未占用，true已占用
        /// </summary>
        /// <param name="file_path">文件路径</param>
        /// <returns>true:占用，false：未占用</returns>
        public static bool IsOccupied(string file_path)
        {
            try
            {
                // A missing file counts as not occupied rather than raising an error.
                if (File.Exists(file_path) == false)
                    return false;
                using (var fileStream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
                {
                    fileStream.Flush();
                    fileStream.Close();
                    fileStream.Dispose();
                }
                return false;
            }
            catch (Exception)
            {
                // Any failure to open for reading is reported as occupied, not only a sharing
                // conflict.
                return true;
            }
        }

    }

}
