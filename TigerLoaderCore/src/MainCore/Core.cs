/*
 * Runs script commands against IEDs over named FTP or MMS connections. Each public command wraps
 * its body in Run, which turns an exception into false and logs one event per command. Set
 * commands store values in m_info, which later commands such as OpenFTP, OpenMMS and WriteInfo
 * read through Info. Open connections are kept by handle in m_instances until Close or CloseAll.
 * Because of these dependencies, SetIP must come before any Open, and a handle must be opened
 * before Put, Get, Read or Write use it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TigerLoaderCore.Communication;
using TigerLoaderCore.EventCore;
using TigerLoaderCoreUtils;

namespace TigerLoaderCore.MainCore
{
    /// <summary>
    /// Script commands. Every public method is a command (see CoreFacade): it takes strings only,
    /// returns bool and logs its outcome; everything else here stays private.
    /// </summary>
    internal class Core
    {
        /// <summary>
        /// Open connections, each found by the handle the script gave it; a handle appears at most
        /// once, because Open refuses duplicates.
        /// </summary>
        private List<CommunicationInstance> m_instances = new List<CommunicationInstance>();
        /// <summary>
        /// Base folders by type, as set by Base; LocalPath uses only the "sw" entry.
        /// </summary>
        private Dictionary<string, string> m_bases = new Dictionary<string, string>();
        /// <summary>
        /// Values from the Set commands, keyed "IP", "ProdInfo", "Eeprom", "PlusCode" and "OrdNum";
        /// a later Set replaces an earlier one.
        /// </summary>
        private Dictionary<string, string> m_info = new Dictionary<string, string>();
        /// <summary>
        /// Grows with every successful Read and is never cleared.
        /// </summary>
        private string m_bootloaderInfo = string.Empty;

        /// <summary>
        /// Runs a command body and logs its outcome.
        /// </summary>
        private bool Run(string command, Func<bool> body)
        {
            bool success;
            string message;

            try
            {
                // A false return and a thrown exception both count as failure, but only an
                // exception's message is added to the log text.
                success = body();
                message = "Core " + command + (success ? " succeeded." : " failed.");
            }
            catch (Exception exc)
            {
                message = "Core " + command + " failed. " + exc.Message;
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, success ? EventType.Info : EventType.Error));
            return success;
        }

        private ICommunication Provider(string handle)
        {
            // Handles are compared exactly, so "ftp1" and "FTP1" are different connections.
            CommunicationInstance instance = m_instances.Find(i => i.Handle == handle);
            if (instance == null)
            {
                throw new Exception("Unknown handle " + handle + ".");
            }
            return instance.Communication;
        }

        /// <summary>
        /// A local path that is not rooted is taken under the "sw" base folder.
        /// </summary>
        private string LocalPath(string path)
        {
            // With no "sw" base, or with a rooted path, the path is used unchanged. After "Base sw
            // C:\sw", "image.bin" becomes "C:\sw\image.bin".
            if (Path.IsPathRooted(path) || !m_bases.ContainsKey("sw"))
            {
                return path;
            }
            return Path.Combine(m_bases["sw"], path);
        }

        private bool Open(string handle, ICommunication provider, object settings)
        {
            // A second Open on a live handle throws, so Run reports failure and the first
            // connection stays.
            if (m_instances.Exists(i => i.Handle == handle))
            {
                throw new Exception("Handle " + handle + " is already open.");
            }
            // If the provider fails to open, nothing is registered, and the handle stays free for
            // another try.
            if (!provider.Open(settings))
            {
                return false;
            }
            m_instances.Add(new CommunicationInstance(handle, provider));
            return true;
        }

        private bool SetInfo(string name, string value)
        {
            m_info[name] = value;
            return true;
        }

        public bool Base(string type, string path)
        {
            return Run("Base " + type, () =>
            {
                m_bases[type] = path;
                return true;
            });
        }

        public bool SetIP(string ip)
        {
            return Run("SetIP", () => SetInfo("IP", ip));
        }

        public bool SetProdInfo(string prodInfo)
        {
            return Run("SetProdInfo", () => SetInfo("ProdInfo", prodInfo));
        }

        public bool SetEeprom(string eeprom)
        {
            return Run("SetEeprom", () => SetInfo("Eeprom", eeprom));
        }

        public bool SetPlusCode(string plusCode)
        {
            return Run("SetPlusCode", () =>
            {
                List<string> rules = PlusCodeRuleManager.PlusCodeRules;
                // An empty rule list allows any plus code. With rules "+A1" and "+B2", "+A1" is
                // stored, while "+C3" throws and is not stored.
                if (rules.Count > 0 && !rules.Contains(plusCode))
                {
                    throw new Exception("Plus code " + plusCode + " is not allowed by the plus code rules.");
                }
                return SetInfo("PlusCode", plusCode);
            });
        }

        public bool SetOrdNum(string ordNum)
        {
            return Run("SetOrdNum", () => SetInfo("OrdNum", ordNum));
        }

        public bool OpenFTP(string handle, string userName, string password)
        {
            return Run("OpenFTP " + handle, () =>
            {
                FTPSettings settings = new FTPSettings();
                // Info throws if SetIP has not run, so OpenFTP then fails before any provider is
                // created.
                settings.IP = Info("IP");
                settings.UserName = userName;
                settings.Password = password;
                return Open(handle, new FTPProvider(), settings);
            });
        }

        public bool OpenMMS(string handle, string serverName, string password, string timeout)
        {
            return Run("OpenMMS " + handle, () =>
            {
                MMSSettings settings = new MMSSettings();
                settings.IP = Info("IP");
                settings.ServerName = serverName;
                settings.Password = password;
                // A timeout that is not an integer makes int.Parse throw, and the command fails.
                settings.Timeout = int.Parse(timeout);
                return Open(handle, new MMSProvider(), settings);
            });
        }

        public bool CheckConnection(string handle)
        {
            return Run("CheckConnection " + handle, () => Provider(handle).CheckConnection());
        }

        public bool Put(string handle, string sourcePath, string destinationPath)
        {
            // Only the local side is resolved against the "sw" base: for Put it is the source, for
            // Get the destination.
            return Run("Put " + handle, () => Provider(handle).Put(LocalPath(sourcePath), destinationPath));
        }

        public bool Get(string handle, string sourcePath, string destinationPath)
        {
            return Run("Get " + handle, () => Provider(handle).Get(sourcePath, LocalPath(destinationPath)));
        }

        public bool MkDir(string handle, string folderPath)
        {
            return Run("MkDir " + handle, () => Provider(handle).MkDir(folderPath));
        }

        public bool Exist(string handle, string path)
        {
            return Run("Exist " + handle, () => Provider(handle).Exist(path));
        }

        public bool Delete(string handle, string path)
        {
            return Run("Delete " + handle, () => Provider(handle).Delete(path));
        }

        public bool Rename(string handle, string oldFilePath, string newFileName)
        {
            return Run("Rename " + handle, () => Provider(handle).Rename(oldFilePath, newFileName));
        }

        public bool Write(string handle, string dataPoint, string data)
        {
            return Run("Write " + handle, () => Provider(handle).Write(dataPoint, data));
        }

        public bool Read(string handle, string dataPoint)
        {
            return Run("Read " + handle, () =>
            {
                string value;
                if (!Provider(handle).Read(dataPoint, out value))
                {
                    return false;
                }
                // Each successful read adds a line such as "DP: 42", and the whole text is handed
                // to the log writer.
                m_bootloaderInfo += dataPoint + ": " + value + Environment.NewLine;
                LogFileWriter.BootloaderInfo = m_bootloaderInfo;
                return true;
            });
        }

        public bool WriteInfo(string handle, string name, string dataPoint)
        {
            // Writes a value stored by a Set command, named without the Set prefix, for example
            // "IP"; an unset name fails the command.
            return Run("WriteInfo " + handle + " " + name, () => Provider(handle).Write(dataPoint, Info(name)));
        }

        public bool LogFile(string path)
        {
            return Run("LogFile", () =>
            {
                LogFileWriter.LogFileLocation = LocalPath(path);
                return true;
            });
        }

        public bool Close(string handle)
        {
            return Run("Close " + handle, () =>
            {
                ICommunication provider = Provider(handle);
                // The handle is removed before closing, so it is gone even if the provider reports
                // a failed close.
                m_instances.RemoveAll(i => i.Handle == handle);
                return provider.Close();
            });
        }

        public bool CloseAll()
        {
            return Run("CloseAll", () =>
            {
                bool closed = true;
                foreach (CommunicationInstance instance in m_instances)
                {
                    // The &= operator does not short-circuit, so every connection is closed even
                    // after one fails, and the result is false if any close failed.
                    closed &= instance.Communication.Close();
                }
                m_instances.Clear();
                return closed;
            });
        }

        /// <summary>
        /// A value remembered by Set&lt;name&gt;.
        /// </summary>
        private string Info(string name)
        {
            // Missing names throw, so commands that need a value fail visibly in the log instead
            // of sending an empty value.
            if (!m_info.ContainsKey(name))
            {
                throw new Exception(name + " is not set.");
            }
            return m_info[name];
        }
    }
}
