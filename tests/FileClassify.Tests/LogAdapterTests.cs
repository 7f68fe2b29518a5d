/*
 * Checks LogAdapter's daily error log in the error folder beside the application. ErrorLog must
 * append lines only while logging is enabled, and a folder holding more than thirty files must
 * lose one when the next log is written. The constructor deletes the folder so that each test
 * starts without it.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace FileClassify.Tests
{
    [Collection("Shared state")]
    public class LogAdapterTests
    {
        private readonly string errorDir = AppDomain.CurrentDomain.BaseDirectory + "error/";

        private string TodayLog => errorDir + DateTime.Now.ToString("yyyyMMdd") + ".log";

        public LogAdapterTests()
        {
            if (Directory.Exists(errorDir))
            {
                Directory.Delete(errorDir, true);
            }
        }

        [Fact]
        public void ErrorLogWritesOnlyWhileEnabled()
        {
            LogAdapter.ErrorLog("first", "Module");
            Assert.Contains("|Module|first", File.ReadAllText(TodayLog));

            LogAdapter.EnableErrorLog(false);
            try
            {
                LogAdapter.ErrorLog("second", "Module");
            }
            finally
            {
                // Logging is turned back on even if the call throws, so later tests in the shared
                // collection still write logs.
                LogAdapter.EnableErrorLog(true);
            }
            Assert.DoesNotContain("second", File.ReadAllText(TodayLog));
        }

        [Fact]
        public void FolderOfMoreThanThirtyFilesLosesOneOnTheNextWrite()
        {
            Directory.CreateDirectory(errorDir);
            for (int i = 0; i < 31; i++)
            {
                File.WriteAllText(errorDir + "old" + i + ".log", "");
            }

            LogAdapter.ErrorLog("line", "Module");

            Assert.Equal(30, Directory.GetFiles(errorDir, "old*").Length);
            Assert.True(File.Exists(TodayLog));
        }
    }
}
