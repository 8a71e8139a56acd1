using MMSUtils;
using System;
using System.Linq;
using TigerLoaderCore.EventCore;
using TigerLoaderCore.IO;

namespace TigerLoaderCore.Communication
{
    /// <summary>
    /// Provides MMS communication with a device.
    /// </summary>
    internal class MMSProvider : ICommunication
    {
        private MMSConnection m_connection;
        private MMSSettings m_settings;
        private FileIO m_fileIO;
        
        /// <summary>
        /// MMS communication provider.
        /// </summary>
        public MMSProvider()
            : base()
        {}

        /// <summary>
        /// Strips one leading and one trailing quotation mark, so the quoted text "ABC" (five
        /// characters) yields ABC (three characters).
        /// </summary>
        private string GetData(string data)
        {
            string information;

            try
            {
                // An empty string makes the index throw, which the catch below rewraps as a data
                // failure.
                if (!data[0].Equals('"'))
                {
                    throw new Exception("Invalid syntax, data must begin with quotation mark character.");
                }
                else if (!data[data.Length - 1].Equals('"'))
                {
                    throw new Exception("Invalid syntax, data must end with quotation mark character.");
                }

                // A lone quotation mark passes both checks, and Substring(1, -1) then throws and
                // is rewrapped.
                information = data.Substring(1, data.Length - 2);
            }
            catch (Exception exc)
            {
                // Every failure is rethrown with a common prefix, so callers see one exception
                // type whatever the cause.
                throw new Exception("Failed to get data. " + exc.Message);
            }

            return information;
        }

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
                // Always throws, so this method always logs a failure and returns false.
                throw new Exception("The method or operation is not implemented.");
            }
            catch (Exception exc)
            {
                message += "MMSProvider CheckConnection failed. " + exc.Message + "\n";
                success = false;
            }

            // The message is logged as Info even when the operation failed, so the result must be
            // read from the return value.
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
            // The try block either assigns this or falls into the catch, so it is always set
            // before use.
            bool success;
            string message = string.Empty;

            try
            {
                // check settings
                if (settings != null)
                {
                    // check settings type
                    if (!(settings is MMSSettings))
                    {
                        throw new Exception("Invalid settings. Only MMS settings are allowed here.");
                    }
                }
                else
                {
                    throw new Exception("Settings object was null.");
                }

                // set settings
                m_settings = (MMSSettings)settings;

                // a connection already open is closed before it is replaced
                if (m_connection != null)
                {
                    m_connection.Disconnect(ref message);
                }

                // create connection
                m_connection = new MMSConnection(m_settings.ServerName, m_settings.IP, m_settings.Password, m_settings.Timeout);

                // connect device
                if (!m_connection.Connect(ref message))
                {
                    throw new Exception("Failed to connect MMS.");
                }

                // allocate fileIO
                m_fileIO = new FileIO();
                
                // success
                success = true;
            }
            catch (Exception exc)
            {
                message += "MMSProvider Open failed. " + exc.Message + "\n";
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
                // Changing settings reconnects through Open, which writes its own log event in
                // addition to the one here.
                success = Open(settings);
            }
            catch (Exception exc)
            {
                message += "MMSProvider SetSettings failed. " + exc.Message + "\n";
                success = false;
            }

            // This adds a second event, usually empty, after the one Open already logged.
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
            bool success;
            string message = string.Empty;

            try
            {
                // Requires a prior successful Open, otherwise m_connection is null and the catch
                // reports the failure.
                if (!m_connection.Disconnect(ref message))
                {
                    throw new Exception("Failed to disconnect MMS.");
                }
                
                success = true;
            }
            catch (Exception exc)
            {
                message += "MMSProvider Close failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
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
                // Not supported over MMS, so this always returns false and logs the reason.
                throw new Exception("The method or operation is not implemented.");
            }
            catch (Exception exc)
            {
                message += "MMSProvider Put failed. " + exc.Message + "\n";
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
                // Not supported over MMS, so this always returns false and logs the reason.
                throw new Exception("The method or operation is not implemented.");
            }
            catch (Exception exc)
            {
                message += "MMSProvider Get failed. " + exc.Message + "\n";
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
                // Not supported over MMS, so this always returns false and logs the reason.
                throw new Exception("The method or operation is not implemented.");
            }
            catch (Exception exc)
            {
                message += "MMSProvider MkDir failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Check does a file exist at the device.
        /// </summary>
        /// <param name="filePath">File path at the device.</param>
        /// <returns>true: exist; false: does not exist.</returns>
        public bool Exist(string filePath)
        {
            bool success;
            string message = string.Empty;

            try
            {
                // Always reports that the file does not exist, because the check is not performed
                // over MMS.
                throw new Exception("The method or operation is not implemented.");
            }
            catch (Exception exc)
            {
                message += "MMSProvider Exist failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }

        /// <summary>
        /// Delete a file at the device.
        /// </summary>
        /// <param name="filePath">File path at the device.</param>
        /// <returns>true: success; false: failed.</returns>
        public bool Delete(string filePath)
        {
            bool success;
            string message = string.Empty;

            try
            {
                // Not supported over MMS, so this always returns false and logs the reason.
                throw new Exception("The method or operation is not implemented.");
            }
            catch (Exception exc)
            {
                message += "MMSProvider Delete failed. " + exc.Message + "\n";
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
            // Assigned first so the out parameter holds an empty string on every failure path.
            variableValue = string.Empty;
            bool success;
            string message = string.Empty;

            try
            {
                // MMSObject splits the data point into the logical device and variable name passed
                // to the connection.
                MMSObject mmsObject = new MMSObject(dataPoint);

                // Requires an open connection, otherwise the null reference is caught and reported
                // as a read failure.
                if (!m_connection.Read(mmsObject.LogicalDevice, mmsObject.VariableName, ref variableValue, ref message))
                {
                    throw new Exception("MMS read failed.");
                }
                
                success = true;
            }
            catch (Exception exc)
            {
                message += "MMSProvider Read failed. " + exc.Message + "\n";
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
                // The same data point parsing as Read, so both methods accept the same data point
                // format.
                MMSObject mmsObject = new MMSObject(dataPoint);

                if (!m_connection.Write(mmsObject.LogicalDevice, mmsObject.VariableName, data, ref message))
                {
                    throw new Exception("MMS write failed.");
                }
                
                success = true;
            }
            catch (Exception exc)
            {
                message += "MMSProvider Write failed. " + exc.Message + "\n";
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
                // Not supported over MMS, so this always returns false and logs the reason.
                throw new Exception("The method or operation is not implemented.");
            }
            catch (Exception exc)
            {
                message += "MMSProvider Rename failed. " + exc.Message + "\n";
                success = false;
            }

            EventStorage.AddEvent(new LoaderEvent(message, EventType.Info));
            return success;
        }
    }
}
