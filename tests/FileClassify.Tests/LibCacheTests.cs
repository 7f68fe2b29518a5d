/*
 * Checks that LibCache.LoadConf creates config.json with default values in the current directory,
 * and that values stored with SaveConf come back after a reload. Each test runs in its own
 * temporary directory, which is set as the current directory and deleted afterwards.
 */
using System;
using System.IO;
using Xunit;

namespace FileClassify.Tests
{
    [Collection("Shared state")]
    public class LibCacheTests : IDisposable
    {
        private readonly string oldDirectory = Directory.GetCurrentDirectory();
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public LibCacheTests()
        {
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDirectory);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LoadConfWritesDefaultsAndReadsBackWhatWasSaved()
        {
            LibCache.LoadConf();

            Assert.True(File.Exists(Path.Combine(dir, "config.json")));
            Assert.Equal(string.Empty, LibCache.Conf.PcWeChatPath);
            Assert.EndsWith("微信文件", LibCache.Conf.SavePath);

            LibCache.Conf.PcWeChatPath = "/chat/WeChat Files";
            LibCache.Conf.SavePath = "/save";
            LibCache.SaveConf();
            // Conf is cleared so that the asserts below can pass only on values read back from
            // config.json.
            LibCache.Conf = null;
            LibCache.LoadConf();

            Assert.Equal("/chat/WeChat Files", LibCache.Conf.PcWeChatPath);
            Assert.Equal("/save", LibCache.Conf.SavePath);
        }
    }
}
