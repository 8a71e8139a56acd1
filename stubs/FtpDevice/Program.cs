// Stand-in for the embedded unit's FTP server: serves a folder on 127.0.0.1 port 21 until Enter.
using System;
using System.Threading;

namespace FtpDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: FtpDevice <folder> <user> <password>");
                return 2;
            }
            FtpServer server = new FtpServer(args[0], args[1], args[2]);
            server.Start();
            Console.WriteLine("Serving " + args[0] + " on ftp://127.0.0.1:21, Ctrl+C stops.");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
