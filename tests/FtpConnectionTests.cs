using System;
using System.IO;
using System.Linq;
using FTPUtils;
using Xunit;

namespace Tests
{
    public class FtpConnectionTests
    {
        private readonly FTPConnection m_ftp = new FTPConnection(Device.IP, Device.User, Device.Password);
        /// <summary>
        /// The subfolder name is a GUID without dashes, so tests never share remote files.
        /// </summary>
        private readonly string m_folder = Guid.NewGuid().ToString("N");
        /// <summary>
        /// Holds the log that the last call gave out. Asserts pass it as their message, so a
        /// failing test shows the server's replies.
        /// </summary>
        private string m_log;

        public FtpConnectionTests()
        {
            Directory.CreateDirectory(Path.Combine(Device.Root, m_folder));
        }

        private string Local(string name)
        {
            return Path.Combine(Device.Root, m_folder, name);
        }

        [Fact]
        public void CheckConnectionLogsIn()
        {
            Assert.True(m_ftp.CheckConnection(out m_log), m_log);
        }

        [Fact]
        public void WrongPasswordFailsWithServerReason()
        {
            FTPConnection ftp = new FTPConnection(Device.IP, Device.User, "wrong");
            Assert.False(ftp.CheckConnection(out m_log));
            // 530 is the standard FTP reply for a refused login, and it must reach the log text.
            Assert.Contains("530", m_log);
        }

        [Fact]
        public void UploadThenDownloadGivesSameBytes()
        {
            // Casting i*7 to byte wraps modulo 256. Because 7 is odd, the first 256 values hit
            // every byte value; for example, i=37 gives 259, which is stored as 3.
            byte[] data = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            Assert.True(m_ftp.UploadFile(data, "\\" + m_folder + "\\image.bin", out m_log), m_log);
            // Reads the uploaded file from disk, so the upload is checked apart from DownloadFile.
            Assert.Equal(data, File.ReadAllBytes(Local("image.bin")));

            byte[] back;
            Assert.True(m_ftp.DownloadFile(out back, "\\" + m_folder + "\\image.bin", out m_log), m_log);
            Assert.Equal(data, back);
        }

        [Fact]
        public void ExistFindsFileFolderAndExtension()
        {
            File.WriteAllText(Local("conf.txt"), "x");
            Assert.True(m_ftp.Exist("\\" + m_folder + "\\conf.txt", out m_log), m_log);
            Assert.False(m_ftp.Exist("\\" + m_folder + "\\other.txt", out m_log), m_log);
            // A trailing backslash asks about a folder, and a "*.ext" name asks whether any file
            // with that extension exists.
            Assert.True(m_ftp.Exist("\\" + m_folder + "\\", out m_log), m_log);
            Assert.True(m_ftp.Exist("\\" + m_folder + "\\*.txt", out m_log), m_log);
            Assert.False(m_ftp.Exist("\\" + m_folder + "\\*.bin", out m_log), m_log);
            // A name with an extra dot, such as unit.v2.cfg, still counts as a .cfg file.
            File.WriteAllText(Local("unit.v2.cfg"), "x");
            Assert.True(m_ftp.Exist("\\" + m_folder + "\\*.cfg", out m_log), m_log);
        }

        [Fact]
        public void ExistOfMissingFolderIsFalse()
        {
            Assert.False(m_ftp.Exist("\\" + m_folder + "\\missing\\", out m_log));
            // A missing folder gives false with a reason in the log, not an exception.
            Assert.Contains("was not found", m_log);
        }

        [Fact]
        public void ExistThrowsOnPathWithoutBackslash()
        {
            // A path that does not start with a backslash throws a plain Exception instead of
            // returning false.
            Exception ex = Assert.Throws<Exception>(() => m_ftp.Exist("conf.txt", out m_log));
            Assert.Contains("File path syntax not valid", ex.Message);
        }

        [Fact]
        public void MkDirCreatesFolder()
        {
            Assert.True(m_ftp.MkDir("\\" + m_folder + "\\new\\", out m_log), m_log);
            Assert.True(Directory.Exists(Local("new")));
        }

        [Fact]
        public void DeleteRemovesFileAndEmptyFolder()
        {
            File.WriteAllText(Local("old.txt"), "x");
            Directory.CreateDirectory(Local("empty"));
            Assert.True(m_ftp.Delete("\\" + m_folder + "\\old.txt", out m_log), m_log);
            // The same Delete call removes an empty folder as well as a file.
            Assert.True(m_ftp.Delete("\\" + m_folder + "\\empty", out m_log), m_log);
            Assert.False(File.Exists(Local("old.txt")));
            Assert.False(Directory.Exists(Local("empty")));
        }

        [Fact]
        public void RenameKeepsFileInItsFolder()
        {
            File.WriteAllText(Local("a.txt"), "content");
            // The new name is a bare file name, and the file stays in the folder of the old path.
            Assert.True(m_ftp.Rename("\\" + m_folder + "\\a.txt", "b.txt", out m_log), m_log);
            Assert.Contains("Rename succeeded.", m_log);
            Assert.Equal("content", File.ReadAllText(Local("b.txt")));
            Assert.False(File.Exists(Local("a.txt")));
        }
    }
}
