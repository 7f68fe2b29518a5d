/*
 * Checks MyCommon's IsOccupied, GetFileMd5 and FormatSize against files written into a temporary
 * folder, which is deleted after each test. The tests share a collection with tests that change
 * the current directory, so xUnit runs them one at a time.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace FileClassify.Tests
{
    [Collection("Shared state")]
    public class MyCommonTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, string content)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void IsOccupiedOnlyWhenAnotherStreamHoldsTheFile()
        {
            string file = Write("a.txt", "a");

            Assert.False(MyCommon.IsOccupied(Path.Combine(dir, "missing.txt")));
            Assert.False(MyCommon.IsOccupied(file));
            // FileShare.None keeps any other handle from opening the file until this stream is
            // disposed, and that is the case IsOccupied must report. A missing file counts as not
            // occupied.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.True(MyCommon.IsOccupied(file));
            }
        }

        [Fact]
        public void GetFileMd5IsTheUpperCaseMd5OfTheContent()
        {
            string a = Write("a.txt", "same");
            string b = Write("b.txt", "same");
            string c = Write("c.txt", "other");

            Assert.Equal(MyCommon.GetFileMd5(a), MyCommon.GetFileMd5(b));
            Assert.NotEqual(MyCommon.GetFileMd5(a), MyCommon.GetFileMd5(c));
            // File.WriteAllText writes UTF-8 without a byte order mark, so the file's bytes equal
            // Encoding.UTF8.GetBytes, and Convert.ToHexString gives upper-case hex.
            Assert.Equal(Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("same"))), MyCommon.GetFileMd5(a));
        }

        [Fact]
        public void FormatSizeSwitchesUnitAtEach1024Step()
        {
            // The invariant culture makes the decimal point a dot. Sizes below 1024 show as a
            // whole byte count, and larger sizes show with two decimals: 1536 / 1024 = 1.50 KB,
            // and 1610612736 = 1.5 × 1024³ = 1.50 GB.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            Assert.Equal("0 bytes", MyCommon.FormatSize(0));
            Assert.Equal("1023 bytes", MyCommon.FormatSize(1023));
            Assert.Equal("1.00 KB", MyCommon.FormatSize(1024));
            Assert.Equal("1.50 KB", MyCommon.FormatSize(1536));
            Assert.Equal("1.00 MB", MyCommon.FormatSize(1024 * 1024));
            Assert.Equal("1.00 GB", MyCommon.FormatSize(1024 * 1024 * 1024));
            Assert.Equal("1.50 GB", MyCommon.FormatSize(1610612736));
            Assert.Throws<ArgumentOutOfRangeException>(() => MyCommon.FormatSize(-1));
        }
    }
}
