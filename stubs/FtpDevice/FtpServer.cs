// Stand-in for the embedded unit's FTP server (a device, not rebuilt here). It serves one local
// folder on 127.0.0.1 with the few commands that FTPConnection sends; every reply comes from that
// folder. Not a general FTP server.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FtpDevice
{
    /// <summary>
    /// Serves a folder over FTP to one client at a time per connection thread.
    /// </summary>
    public class FtpServer
    {
        private readonly string m_root;
        private readonly string m_user;
        private readonly string m_password;
        private readonly TcpListener m_listener;

        public FtpServer(string rootFolder, string user, string password, int port = 21)
        {
            m_root = Path.GetFullPath(rootFolder);
            m_user = user;
            m_password = password;
            m_listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_listener.Stop();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // listener stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Maps a client path to a local one: both separators split parts, and the path stays
        /// inside the served folder.
        /// </summary>
        private string LocalPath(string ftpPath)
        {
            string[] parts = ftpPath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Any(p => p == ".."))
            {
                throw new IOException("Path leaves the served folder.");
            }
            return parts.Aggregate(m_root, Path.Combine);
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                TcpListener passive = null;
                string user = null;
                bool loggedIn = false;
                string renameFrom = null;

                writer.WriteLine("220 Unit FTP ready.");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int space = line.IndexOf(' ');
                    string verb = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
                    string arg = space < 0 ? string.Empty : line.Substring(space + 1);
                    try
                    {
                        if (verb == "USER")
                        {
                            user = arg;
                            writer.WriteLine("331 Password required.");
                            continue;
                        }
                        if (verb == "PASS")
                        {
                            loggedIn = user == m_user && arg == m_password;
                            writer.WriteLine(loggedIn ? "230 Logged in." : "530 Login incorrect.");
                            continue;
                        }
                        if (verb == "QUIT")
                        {
                            writer.WriteLine("221 Bye.");
                            break;
                        }
                        if (!loggedIn)
                        {
                            writer.WriteLine("530 Not logged in.");
                            continue;
                        }
                        switch (verb)
                        {
                            case "OPTS":
                                writer.WriteLine("200 OK.");
                                break;
                            case "PWD":
                                // The stub has no CWD, so the current directory is always reported
                                // as the root; an FTP server with working directories would report
                                // the client's current folder here.
                                writer.WriteLine("257 \"/\" is the current directory.");
                                break;
                            // The type argument is echoed without being checked or applied, and
                            // every transfer copies bytes unchanged, so this stub does no
                            // ASCII-mode line-ending conversion as an FTP server does.
                            case "TYPE":
                                writer.WriteLine("200 Type set to " + arg + ".");
                                break;
                            // Only passive mode exists here: PORT falls through to the 502 reply
                            // below, where an FTP server would open an active data connection to
                            // the client.
                            case "PASV":
                                if (passive != null)
                                {
                                    passive.Stop();
                                }
                                passive = new TcpListener(IPAddress.Loopback, 0);
                                passive.Start();
                                int port = ((IPEndPoint)passive.LocalEndpoint).Port;
                                writer.WriteLine("227 Entering Passive Mode (127,0,0,1," + (port / 256) + "," + (port % 256) + ").");
                                break;
                            case "NLST":
                                string folder = LocalPath(arg);
                                if (!Directory.Exists(folder))
                                {
                                    writer.WriteLine("550 " + arg + ": no such folder.");
                                    break;
                                }
                                string listing = string.Concat(Directory.GetFileSystemEntries(folder).Select(e => Path.GetFileName(e) + "\r\n"));
                                Transfer(writer, ref passive, data => { byte[] b = Encoding.UTF8.GetBytes(listing); data.Write(b, 0, b.Length); });
                                break;
                            case "RETR":
                                string source = LocalPath(arg);
                                if (!File.Exists(source))
                                {
                                    writer.WriteLine("550 " + arg + ": no such file.");
                                    break;
                                }
                                Transfer(writer, ref passive, data => { using (FileStream f = File.OpenRead(source)) { f.CopyTo(data); } });
                                break;
                            case "STOR":
                                string target = LocalPath(arg);
                                if (!Directory.Exists(Path.GetDirectoryName(target)))
                                {
                                    writer.WriteLine("553 " + arg + ": no such folder.");
                                    break;
                                }
                                Transfer(writer, ref passive, data => { using (FileStream f = File.Create(target)) { data.CopyTo(f); } });
                                break;
                            case "DELE":
                                File.Delete(Existing(LocalPath(arg), File.Exists));
                                writer.WriteLine("250 Deleted " + arg + ".");
                                break;
                            case "RMD":
                                Directory.Delete(Existing(LocalPath(arg), Directory.Exists));
                                writer.WriteLine("250 Removed " + arg + ".");
                                break;
                            case "MKD":
                                string created = LocalPath(arg);
                                if (Directory.Exists(created) || File.Exists(created))
                                {
                                    writer.WriteLine("550 " + arg + ": already exists.");
                                    break;
                                }
                                Directory.CreateDirectory(created);
                                writer.WriteLine("257 \"" + arg + "\" created.");
                                break;
                            case "RNFR":
                                string old = LocalPath(arg);
                                renameFrom = Existing(old, p => File.Exists(p) || Directory.Exists(p));
                                writer.WriteLine("350 Ready for RNTO.");
                                break;
                            case "RNTO":
                                if (renameFrom == null)
                                {
                                    writer.WriteLine("503 RNFR first.");
                                    break;
                                }
                                // A bare new name stays in the old file's folder.
                                string newPath = arg.IndexOfAny(new[] { '\\', '/' }) < 0
                                    ? Path.Combine(Path.GetDirectoryName(renameFrom), arg)
                                    : LocalPath(arg);
                                if (Directory.Exists(renameFrom))
                                {
                                    Directory.Move(renameFrom, newPath);
                                }
                                else
                                {
                                    File.Move(renameFrom, newPath);
                                }
                                renameFrom = null;
                                writer.WriteLine("250 Renamed.");
                                break;
                            default:
                                writer.WriteLine("502 " + verb + " not implemented.");
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        writer.WriteLine("550 " + ex.Message.Replace("\r", " ").Replace("\n", " "));
                    }
                }
                if (passive != null)
                {
                    passive.Stop();
                }
            }
        }

        private static string Existing(string path, Func<string, bool> exists)
        {
            if (!exists(path))
            {
                throw new IOException(Path.GetFileName(path) + ": not found.");
            }
            return path;
        }

        /// <summary>
        /// Runs one transfer over the passive data connection the client opened.
        /// </summary>
        private static void Transfer(StreamWriter writer, ref TcpListener passive, Action<Stream> work)
        {
            if (passive == null)
            {
                writer.WriteLine("425 Use PASV first.");
                return;
            }
            writer.WriteLine("150 Opening data connection.");
            using (TcpClient data = passive.AcceptTcpClient())
            {
                work(data.GetStream());
            }
            passive.Stop();
            passive = null;
            writer.WriteLine("226 Transfer complete.");
        }
    }
}
