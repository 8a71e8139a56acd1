using FTPUtils;
using System;
using System.Linq;
using TigerLoaderCore.EventCore;
using TigerLoaderCore.IO;

namespace TigerLoaderCore.Communication
{
    /// <summary>
    /// Provides FTP communication with a device.
    /// </summary>
    internal class FTPProvider : ICommunication
    {
        private FTPConnection m_connection;
        private FTPSettings m_settings;
        private FileIO m_fileIO;

        /// <summary>
        /// FTP communication provider.
        /// </summary>
        public FTPProvider() : base() {}

        /// <summary>
        /// Check connection from the device.
        /// </summary>
        /// <returns>true: device works; false: device does not work.</returns>
        public bool CheckConnection()
        {
            bool success;
            string message = string.Empty;

            try
            {
                // Requires a prior Open; with no connection the null reference is caught and
                // reported as false.
                success = m_connection.CheckConnection(out message);
            }
            catch (Exception exc)
            {
                message += "FTPProvider CheckConnection failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Open communication with the device.
        /// </summary>
        /// <param name="settings">Communication settings.</param>
        /// <returns>true: success; false: failed.</returns>
        public bool Open(object settings)
        {
            bool success;
            string message = string.Empty;

            try
            {
                // check settings
                if (settings != null)
                {
                    // check settings type
                    if (!(settings is FTPSettings))
                    {
                        throw new Exception("Invalid settings. Only FTP settings are allowed here.");
                    }
                }
                else
                {
                    throw new Exception("Settings object was null.");
                }

                // set settings
                m_settings = (FTPSettings)settings;

                // create connection
                m_connection = new FTPConnection(m_settings.IP, m_settings.UserName, m_settings.Password);

                // check connection
                if (!m_connection.CheckConnection(out message))
                {
                    throw new Exception("FTP connection check failed.");
                }

                // allocate fileIO
                m_fileIO = new FileIO();
                
                // success
                success = true;
            }
            catch (Exception exc)
            {
                message += "FTPProvider Open failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Sets communication settings.
        /// </summary>
        /// <param name="settings">Communication settings.</param>
        /// <returns>true: success; false: failed.</returns>
        public bool SetSettings(object settings)
        {
            bool success;
            string message = string.Empty;

            try
            {
                success = Open(settings);
            }
            catch (Exception exc)
            {
                message += "FTPProvider SetSettings failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Gets communication settings.
        /// </summary>
        /// <returns></returns>
        public object GetSettings()
        {
            return m_settings;
        }

        /// <summary>
        /// Closes connection with the device.
        /// </summary>
        /// <returns>true: success; false: failed.</returns>
        public bool Close()
        {
            // Nothing is held open between calls, so there is nothing to release.
            return true;
        }
        
        /// <summary>
        /// Copy file FROM local PC TO the device.
        /// </summary>
        /// <param name="sourcePath">Source file location at the local PC.</param>
        /// <param name="destinationPath">Destination file path at the device.</param>
        /// <returns>true: success; false: failed.</returns>
        public bool Put(string sourcePath, string destinationPath)
        {
            bool success;
            string message = string.Empty;

            try
            {
                // The local file is read fully into memory before upload; a read failure is
                // rethrown and caught below as a Put failure.
                if (!m_connection.UploadFile(m_fileIO.LoadFile(sourcePath), destinationPath, out message))
                {
                    throw new Exception("FTP UploadFile failed.");
                }
                
                success = true;
            }
            catch (Exception exc)
            {
                message += "FTPProvider Put failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Copy file FROM device TO the local PC.
        /// </summary>
        /// <param name="sourcePath">Source file path at the device.</param>
        /// <param name="destinationPath">Destination file location at the local PC.</param>
        /// <returns>true: success; false: failed.</returns>
        public bool Get(string sourcePath, string destinationPath)
        {
            bool success;
            string message = string.Empty;

            try
            {
                byte[] file = null;

                // The local file is written only after a successful download, so a failed download
                // leaves any existing local file in place.
                if (m_connection.DownloadFile(out file, sourcePath, out message))
                {
                    m_fileIO.SaveFile(file, destinationPath);
                }
                else
                {
                    throw new Exception("FTP DownloadFile failed.");
                }
                
                success = true;
            }
            catch (Exception exc)
            {
                message += "FTPProvider Get failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Create a new folder in the device.
        /// </summary>
        /// <param name="folderPath">Folder path at the device.</param>
        /// <returns>true: success; false: failed.</returns>
        public bool MkDir(string folderPath)
        {
            bool success;
            string message = string.Empty;

            try
            {
                if (!m_connection.MkDir(folderPath, out message))
                {
                    throw new Exception("FTP MkDir failed.");
                }

                success = true;
            }
            catch (Exception exc)
            {
                message += "FTPProvider MkDir failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Check does a file or folder exist at the device.
        /// </summary>
        /// <param name="path">File path at the device.</param>
        /// <returns>true: exist; false: does not exist.</returns>
        public bool Exist(string path)
        {
            bool exist;
            string message = string.Empty;

            try
            {
                // An exception is reported as not existing, so false can mean either missing or
                // unreachable.
                exist = m_connection.Exist(path, out message);
            }
            catch (Exception exc)
            {
                message += "FTPProvider Exist failed. " + exc.Message + "\n";
                exist = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return exist;
        }

        /// <summary>
        /// Delete a file at the device.
        /// </summary>
        /// <param name="path">File path at the device.</param>
        /// <returns>true: success; false: failed.</returns>
        public bool Delete(string path)
        {
            bool success;
            string message = string.Empty;

            try
            {
                // Delete uses an out parameter, so its message replaces anything gathered before.
                if (!m_connection.Delete(path, out message))
                {
                    throw new Exception("FTP Delete failed.");
                }
                
                success = true;
            }
            catch (Exception exc)
            {
                message += "FTPProvider Delete failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Reads IEC 61850 datapoint from the device.
        /// </summary>
        /// <param name="dataPoint">Datapoint to read.</param>
        /// <param name="variableValue">Read value.</param>
        /// <returns>true: success; false: failed.</returns>
        public bool Read(string dataPoint, out string variableValue)
        {
            // Assigned before the throw so the out parameter is always empty on return.
            variableValue = string.Empty;
            bool success;
            string message = string.Empty;

            try
            {
                // FTP communication cannot read from IEC 61850 data point
                throw new Exception("FTPProvider does not support IEC 61850 data point reading.");
            }
            catch (Exception exc)
            {
                message += "FTPProvider Read failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Writes data to the IEC61850 datapoint.
        /// </summary>
        /// <param name="dataPoint">Datapoint to be written to the device.</param>
        /// <param name="data">Data to be written to the datapoint.</param>
        /// <returns>true: success; false: failed.</returns>
        public bool Write(string dataPoint, string data)
        {
            bool success;
            string message = string.Empty;

            try
            {
                // FTP communication cannot write to IEC 61850 data point
                throw new Exception("FTPProvider does not support IEC 61850 data point writing.");
            }
            catch (Exception exc)
            {
                message += "FTPProvider Write failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Renames a file at the device.
        /// </summary>
        /// <param name="oldFilePath">Old file path at the device.</param>
        /// <param name="newFileName">New file name to be used.</param>
        /// <returns>true: success; false: failed.</returns>
        public bool Rename(string oldFilePath, string newFileName)
        {
            bool success;
            string message = string.Empty;

            try
            {
                // The second argument is the new name, passed as given.
                if (!m_connection.Rename(oldFilePath, newFileName, out message))
                {
                    throw new Exception("FTP Rename failed.");
                }
                
                success = true;
            }
            catch (Exception exc)
            {
                message += "FTPProvider Rename failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }
    }
}
