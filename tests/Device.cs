using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One FTP device stand-in for the whole test run, serving a fresh temp folder on 127.0.0.1:21.
    /// </summary>
    public static class Device
    {
        public const string IP = "127.0.0.1";
        public const string User = "unit";
        public const string Password = "secret";
        public static readonly string Root = NewFolder();

        static Device()
        {
            new FtpDevice.FtpServer(Root, User, Password).Start();
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tl_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
