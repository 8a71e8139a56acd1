using System;
using System.IO;
using TigerLoaderCore.EventCore;

namespace TigerLoaderCore.IO
{
    /// <summary>
    /// Provides file operations.
    /// </summary>
    internal class FileIO
    {
        /// <summary>
        /// Provides file operations.
        /// </summary>
        public FileIO() {}

        /// <summary>
        /// Loads a file to the file object.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>Data in byte[].</returns>
        public byte[] LoadFile(string filePath)
        {
            // Only reachable through the try block, so every error reaches the caller as a single
            // wrapped exception.
            FileStream fStream;
            byte[] data;
            int numBytesRead;

            try
            {
                // check is the file found
                if (!File.Exists(filePath))
                {
                    // A missing file fails before any stream is opened.
                    throw new Exception("File " + filePath + " not found.");
                }

                // open file; it is closed on every path
                using (fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // allocate data
                    data = new byte[fStream.Length];

                    // read data
                    numBytesRead = fStream.Read(data, 0, data.Length);

                    // check that all was read
                    if (numBytesRead != data.Length)
                    {
                        throw new Exception("Could not read file completely.");
                    }
                }

                // create and save event information
                EventStorage.AddEvent(new LoaderEvent("Loaded file " + filePath + ", " + data.Length + " bytes.", EventType.Info));

                // return data
                return data;
            }
            catch (Exception exc)
            {
                throw new Exception("Failed to open file. " + exc.Message);
            }
        }

        /// <summary>
        /// Save file.
        /// </summary>
        /// <param name="file">File object containing data.</param>
        /// <param name="filePath">File path.</param>
        public void SaveFile(byte[] file, string filePath)
        {
            try
            {
                // save file
                using (FileStream fStream = new FileStream(filePath, FileMode.Create))
                {
                    // A null array throws here and is reported as a save failure.
                    fStream.Write(file, 0, file.Length);
                }

                // create and save event information
                EventStorage.AddEvent(new LoaderEvent("Saved file " + filePath + ", " + file.Length + " bytes.", EventType.Info));
            }
            catch (Exception exc)
            {
                throw new Exception("Failed to save file. " + exc.Message);
            }
        }

    }
}
