/*
 * Appends timestamped lines to daily log files in three categories: work, error and debug. Each
 * category has its own folder under the application base directory. Every public method takes its
 * category's lock and checks its on/off switch. It then passes the line to WriteLine, which
 * creates or prunes the folder before appending. The module column comes from the caller's member
 * name unless the caller supplies one.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
namespace FileClassify
{
    public class LogAdapter
    {
        /// <summary>
        /// There is one lock per category, so writers to different folders do not block each other.
        /// Writers to the same category take turns on the same daily file.
        /// </summary>
        private static readonly object syncWorkObj = new object();
        private static readonly object syncErrorObj = new object();
        private static readonly object syncDebugObj = new object();
        /// <summary>
        /// All categories start enabled until an Enable method switches one off.
        /// </summary>
        private static bool bEnableWorkLog = true;
        private static bool bEnableErrorLog = true;
        private static bool bEnableDebugLog = true;

        //操作运行日志
        public static void EnableWorkLog(bool enable)
        {
            bEnableWorkLog = enable;
        }
        //异常情况日志
        public static void EnableErrorLog(bool enable)
        {
            bEnableErrorLog = enable;
        }

        public static void EnableDebugLog(bool enable)
        {
            bEnableDebugLog = enable;
        }

        /// <summary>
        /// CallerMemberName fills ModuleName with the calling method's name when the argument is
        /// omitted.
        /// </summary>
        public static void WorkLog(string logTxt, [CallerMemberName] string ModuleName = null)
        {
            lock (syncWorkObj)
            {
                if (!bEnableWorkLog)
                {
                    return;
                }
                WriteLine(logTxt, ModuleName, AppDomain.CurrentDomain.BaseDirectory+"work/");
            }
        }

        public static void ErrorLog(string logTxt, [CallerMemberName] string ModuleName = null)
        {
            lock (syncErrorObj)
            {
                if (!bEnableErrorLog)
                {
                    return;
                }
                WriteLine(logTxt, ModuleName, AppDomain.CurrentDomain.BaseDirectory + "error/");
            }
        }

        public static void DebugLog(string logTxt, [CallerMemberName] string ModuleName = null)
        {
            lock (syncDebugObj)
            {
                if (!bEnableDebugLog)
                {
                    return;
                }
                WriteLine(logTxt, ModuleName, AppDomain.CurrentDomain.BaseDirectory + "debug/");
            }
        }

        private static void WriteLine(string logTxt, string ModuleName,string pathName)
        {
            try
            {
                // The file name holds only the date, so every line written on the same day goes
                // into one file.
                string logFile = pathName + DateTime.Now.ToString("yyyyMMdd") + ".log";
                ClearFile(pathName);
                // Each line is a leading space, then a millisecond timestamp, the module name and
                // the text, separated by '|'.
                logTxt = string.Format(" {0}|{1}|{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), ModuleName, logTxt);
                // The file is opened in append mode with the system default encoding. Any
                // exception in this block is swallowed, so WriteLine never throws to the caller.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(logFile, true, Encoding.Default); //创建写入流
                sw.WriteLine(logTxt);
                sw.Close();
            }
            catch { }
        }
        private static void ClearFile(string FilePath)
        {
            // The category folder is created on first use, so callers never need to prepare it.
            if (!Directory.Exists(FilePath))
            {
                Directory.CreateDirectory(FilePath);
            }
            string[] MyFilesPath = Directory.GetFiles(FilePath);
            // Pruning starts only once the folder holds more than 30 files.
            if(MyFilesPath.Length <= 30)
            {
                return;
            }

            // The loop body runs once, so each write deletes at most one file: the first path
            // GetFiles returns.
            for (int i = 0; i < 1; i++)
            {
                try
                {
                    File.Delete(MyFilesPath[i]);
                }
                catch { }
            }
        }
    }
}
