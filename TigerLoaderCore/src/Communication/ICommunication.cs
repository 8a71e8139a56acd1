using System;

namespace TigerLoaderCore.Communication
{
    /// <summary>
    /// Settings are passed as object and are expected to implement ICommunicationSettings, so a
    /// type mismatch only shows at run time inside the implementation.
    /// </summary>
    internal interface ICommunication
    {
        /// <summary>
        /// Check communication connection health.
        /// </summary>
        /// <returns>True if connection is ok, else False.</returns>
        bool CheckConnection();
        

        /// <summary>
        /// Open connection.
        /// </summary>
        /// <param name="settings">Required settings (implementing ICommunicationSettings interface).</param>
        /// <returns>True if connection is opened succesfully, else False.</returns>
        bool Open(object settings);

        /// <summary>
        /// Set settings.
        /// </summary>
        /// <param name="settings">Required settings (implementing ICommunicationSettings interface).</param>
        /// <returns>True if settings are set succesfully, else False.</returns>
        bool SetSettings(object settings);

        /// <summary>
        /// Get settings.
        /// </summary>
        /// <returns>Settings (implementing ICommunicationSettings interface).</returns>
        Object GetSettings();

        /// <summary>
        /// Close connection.
        /// </summary>
        /// <returns>True if connection is closed succesfully, else False.</returns>
        bool Close();
        
        /// <summary>
        /// Put file from local machine to SM unit.
        /// </summary>
        /// <param name="sourcePath">Source path in local machine.</param>
        /// <param name="destinationPath">Destination path in SM unit.</param>
        /// <returns>True if file put is succesfull, else False</returns>
        bool Put(string sourcePath, string destinationPath);
        
        
        /// <summary>
        /// Get file from SM unit to local machine.
        /// </summary>
        /// <param name="sourcePath">Source path in SM unit.</param>
        /// <param name="destinationPath">Destination path in local machine.</param>
        /// <returns>True if file get is succesfull, else False</returns>
        bool Get(string sourcePath, string destinationPath);

        /// <summary>
        /// Make directory to SM unit.
        /// </summary>
        /// <param name="folderPath">Folder path in SM unit.</param>
        /// <returns>True if directory was created sucesfully, else False.</returns>
        bool MkDir(string folderPath);

        /// <summary>
        /// Check if file exists in SM unit.
        /// </summary>
        /// <param name="filePath">File path in SM unit.</param>
        /// <returns>True if file exists, else False.</returns>
        bool Exist(string filePath);


        /// <summary>
        /// Delete file from SM unit.
        /// </summary>
        /// <param name="filePath">File path in SM unit.</param>
        /// <returns>True if file was deleted succesfully, else False.</returns>
        bool Delete(string filePath);

        /// <summary>
        /// Rename file in SM unit.
        /// </summary>
        /// <param name="oldFileName">Old file name.</param>
        /// <param name="newFileName">New file name.</param>
        /// <returns>True if file rename was succesfull, else False.</returns>
        bool Rename(string oldFileName, string newFileName);


        /// <summary>
        /// Read variable from SM unit.
        /// </summary>
        /// <param name="dataPoint">Data point to read from SM unit.</param>
        /// <param name="variableValue">Value of variable.</param>
        /// <returns>True if variable read was successful, else False.</returns>
        bool Read(String dataPoint, out String variableValue);
        
        /// <summary>
        /// Write data to SM unit.
        /// </summary>
        /// <param name="dataPoint">Data point to write to.</param>
        /// <param name="data">Data to write to SM unit.</param>
        /// <returns>True if write was successful, else False.</returns>
        bool Write(String dataPoint, String data);
    }
}
