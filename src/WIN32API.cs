using System;
using System.Runtime.InteropServices;

namespace FileClassify
{
    /// <summary>
    /// Kernel32 wrappers used to test whether another process holds a file.
    /// </summary>
    public class WIN32API
    {

        /// <summary>
        /// windows API函数_lopen的原型
        /// </summary>
        /// <param name="lpPathName">文件地址</param>
        /// <param name="iReadWrite">文件打开方式</param>
        /// <returns>_lopen函数如果执行成功则返回文件的句柄，失败返回HFILE_ERROR</returns>
        [DllImport("kernel32.dll")]
        public static extern IntPtr _lopen(string lpPathName, int iReadWrite);

        /// <summary>
        /// windows API函数 CloseHandle,  关闭对象句柄
        /// </summary>
        /// <param name="hObject">打开对象的句柄</param>
        /// <returns>如果该函数执行成功则返回true，反之false</returns>

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// 调用_lopen()判断文件是否被占用
        /// </summary>
        /// <param name="filePath">文件地址</param>
        /// <returns>如返回true则被占用</returns>
        public static bool IsOccupied(string filePath)
        {
            // Read-write access with no share denial fails when another process holds the file in
            // a way that blocks this access, so a failed open is read as occupied.
            IntPtr oHandle = _lopen(filePath, OF_READWRITE | OF_SHARE_DENY_NONE);
            // The handle is closed at once; only whether the open succeeded matters.
            CloseHandle(oHandle);
            // _lopen signals failure with HFILE_ERROR, which is -1.
            return (oHandle == HFILE_ERROR);

        }

        /// <summary>
        /// _lopen函数使用的宏
        /// </summary>
        public static readonly IntPtr HFILE_ERROR = new System.IntPtr(-1);

        /// <summary>
        /// 以读写模式打开文件
        /// </summary>
        public const int OF_READWRITE = 2;

        /// <summary>
        /// 共享模式：不拒绝其他进程的读写访问,参考windows sdk
        /// </summary>
        public const int OF_SHARE_DENY_NONE = 0x40;

    }
}
