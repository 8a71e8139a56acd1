using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using System.Text;

namespace FTPUtils
{
    /// <summary>
    /// This class contains methodes for working with FTP protocol.
    /// 
    /// <para> How to use FTPConnection class?
    ///     This class contains set of methods which allow to list directory, upload and download files and
    ///     delete specific files and directories. In order to use this class you need to create Object of it.
    ///     You can create it with HostIP, username and password given as parameters. After object is successfully
    ///     initialized, you can call any of described methods.
    /// </para>
    /// <para>Each method has a log variable which gets more informative
    /// texts with each step. If any unexpected errors occurs, exception is thrown.
    /// Since file paths in Windows are separated by backslash "\", every path must end with backslash and
    /// files should not have any backslashes otherwise method will throw exception. In original FTP protocol,
    /// forward slashes "/" are used, so folder path is converted to URI format before using it in FTP methods.
    /// </para>
    /// </summary>
    public class FTPConnection
    {
        /// <summary>
        /// This field contains FTP credentials.
        /// </summary>
        private NetworkCredential m_credentials;

        /// <summary>
        /// This field contains FTP host IP.
        /// </summary>
        private string m_IP = String.Empty;

        /// <summary>
        /// This field contains default timeout for writing and reading.
        /// </summary>
        private int m_defaultTimeout = 900000;

        /// <summary>
        /// This constructor initializes FTPConnection with given HostIP, username and password.
        /// </summary>
        /// <param name="HostIP">FTP host IP.</param>
        /// <param name="userName">FTP username.</param>
        /// <param name="password">FTP password.</param>
        public FTPConnection(string HostIP, string userName, string password)
        {
            m_IP = HostIP;
            m_credentials = new NetworkCredential(userName, password);
        }

        /// <summary>
        /// This method parses file path into folder path and file name.
        /// </summary>
        /// <param name="originalPath">Original string file path.</param>
        /// <param name="folderPath">Parsed folder path.</param>
        /// <param name="fileName">Parsed file name.</param>
        private void ParseFilePath(string originalPath, out string folderPath, out string fileName)
        {
            try
            {
                folderPath = String.Empty;
                fileName = String.Empty;
                // The split is at the last backslash, and the folder part keeps it. For example,
                // "\\A\\b.txt" gives folder "\\A\\" and file "b.txt", while "\\A\\" gives folder
                // "\\A\\" and an empty file name. A path with no backslash is rejected.
                int delimiterIndex = originalPath.LastIndexOf("\\");
                if(delimiterIndex != -1)
                {
                    folderPath = originalPath.Substring(0, delimiterIndex+1);
                    fileName = originalPath.Substring(delimiterIndex + 1, originalPath.Length - (delimiterIndex + 1));
                }
                else
                {
                    throw new Exception("File path syntax not valid. Use absolute paths with backslashes only.");
                }
            }
            catch(Exception ex)
            {
                // Every failure, including the one thrown just above, is rethrown with this
                // prefix, so the caller only ever sees a plain Exception whose message holds both
                // texts.
                throw new Exception("Failed to parse file path. " + ex.Message);
            }
        }

        /// <summary>
        /// This method checks if given path is directory.
        /// </summary>
        /// <param name="path">Directory path to check.</param>
        /// <param name="log">Log string containing information of each step. </param>
        /// <returns>True if directory, false otherwise.</returns>
        private bool IsDirectory(string path, ref string log)
        {
            try
            {
                // The question and its YES or NO answer are added to the caller's log on every
                // call, including each listing line checked in FileExist.
                log = log + "Is " + path + " directory ... ";

                // if file form of path then there is no directory because we parse path into folder and file.
                if(path.Contains("."))
                {
                    log = log + "NO\n";
                    return false;
                }

                log = log + "YES\n";
                return true;
            }
            catch(Exception ex)
            {
                throw new Exception("Failed to check if " + path + " is directory. " + ex.Message);
            }
        }

        /// <summary>
        /// This method converts file path of FTP protocol into FTP URI.
        /// </summary>
        /// <param name="filePath">File path to convert.</param>
        /// <returns>Converted FTP URI string.</returns>
        private string FilePathToUri(string filePath)
        {
            try
            {
                // An empty path gives an empty URI path, which makes the request target the server
                // root.
                if(filePath.Equals(String.Empty))
                {
                    return String.Empty;
                }
                string change = String.Empty;
                // Each of these five characters is replaced by its percent-encoded form, and
                // everything else is copied unchanged. For example, "\\A\\b.txt" becomes
                // "%5CA%5Cb%2Etxt". Backslashes are encoded here, not turned into forward slashes.
                foreach (char c in filePath)
                {
                    switch (c)
                    {
                        case '.':
                            change = change + "%2E";
                            break;
                        case ':':
                            change = change + "%3A";
                            break;
                        case '/':
                            change = change + "%2F";
                            break;
                        case '\\':
                            change = change + "%5C";
                            break;
                        case '-':
                            change = change + "%2D";
                            break;
                        default:
                            change = change + c;
                            break;
                    }
                }
                return change;
            }
            catch(Exception ex)
            {
                throw new Exception("Failed to convert file path " + filePath + " to URI. " + ex.Message);
            }
        }

        /// <summary>
        /// This method returns file extension of given file name.
        /// </summary>
        /// <param name="fileName">File name to extract extension from.</param>
        /// <returns>Returns file extension.</returns>
        private string GetFileExtension(string fileName)
        {
            try
            {
                // The extension is everything after the last dot, so "a.b.txt" gives "txt" and
                // "*.txt" gives "txt". With no dot, LastIndexOf returns -1, the start becomes 0,
                // and the whole name is returned.
                int startIndex = fileName.LastIndexOf('.');
                int length = startIndex + 1;
                return fileName.Substring(length, fileName.Length - length);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get file extension from file name " + fileName + ". " + ex.Message);
            }
        }

        /// <summary>
        /// This method checks if file exist on the given folder path.
        /// <para>If file exist then it returns true, otherwise it returns false.</para>
        /// <para>If searching from a folder list then fileName argument can be file extension provided with asterix (*).
        /// This will help you to check if there are file with that file exntension on the folder. e.g. *.txt, *.xyz.</para>
        /// </summary>
        /// <param name="dirPath">Folder path.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="log">Log string containing information of each step.</param>
        /// <returns>If exists returns true, otherwise false.</returns>
        private bool FileExist(string dirPath, string fileName, out string log)
        {
            // targetPath is only used for log and error texts. The request itself is built from
            // dirPath alone.
            string targetPath = Path.Combine(dirPath, fileName);
            bool exist = false;
            string extension = string.Empty;

            try
            {
                log = "Trying to resolve " + targetPath + " existence.\n";
                // A leading asterisk switches from exact-name matching to extension matching. An
                // empty fileName would throw here, but Exist only calls this with a non-empty
                // name.
                if (fileName[0].Equals('*'))
                {
                    extension = GetFileExtension(fileName); // extract file extension from file name
                    log = log + "Searching for " + extension + " files from the directory " + dirPath + ".";
                }
                // build URI to get list of the given directory
                UriBuilder uri = new UriBuilder();
                uri.Scheme = Uri.UriSchemeFtp;
                uri.Host = m_IP;
                // The listing is requested for the folder only, and the file name is matched
                // locally against the NLST lines.
                uri.Path = FilePathToUri(dirPath);

                // create request
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(uri.Uri);
                request.Credentials = m_credentials;
                request.KeepAlive = false;
                // NLST returns one name per line, which is what the line-by-line comparison below
                // expects.
                request.Method = "NLST"; // nlst = get file list
                request.UseBinary = true;
                request.Proxy = null;

                // set response
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                if (response == null)
                {
                    throw new Exception("Ftp response was null.");
                }

                log = log + "Host response: " + response.StatusDescription + "\n";

                // initialize objects for reading list out of response
                Stream responseStream = null;
                StreamReader reader = null;

                try
                {
                    responseStream = response.GetResponseStream();
                    if (responseStream == null)
                    {
                        throw new Exception("Response stream was null.");
                    }

                    reader = new StreamReader(responseStream, Encoding.UTF8);

                    if (reader != null)
                    {
                        // read list until there is anything to read
                        string line = string.Empty;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // extension is empty unless the asterisk branch ran, so this branch
                            // does an exact, case-sensitive comparison of the whole line.
                            if (extension.Equals(string.Empty))
                            {
                                if(line.Equals(fileName))
                                {
                                    exist = true;   // file exist
                                    break;
                                }
                                continue;
                            }
                            else if(extension != string.Empty && !IsDirectory(line, ref log) && GetFileExtension(line).Equals(extension))
                            {
                                exist = true;       // file exist
                                break;
                            }
                        }
                        if (exist)
                        {
                            log = log + "Requested file found.\n";
                        }
                        else
                        {
                            log = log + "Requested file not found.\n";
                        }
                    }
                }
                finally
                {
                    // close objects
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (responseStream != null)
                    {
                        responseStream.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }

                // This is reached only when the listing was read. A failure jumps to the catch and
                // throws instead of returning false.
                log = log + targetPath + " existence resolved successfully.\n";
                return exist;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to check file " + targetPath + " existence. " + ex.Message);
            }
        }

        /// <summary>
        /// This method checks if folder path exist.
        /// <para>If folder exist then it returns true, otherwise it returns false. </para>
        /// </summary>
        /// <param name="dirPath">Directory path.</param>
        /// <param name="log">Log string containing information of each step.</param>
        /// <returns>If exists returns true, otherwise false.</returns>
        private bool DirExist(string dirPath, out string log)
        {
            try
            {
                log = "Trying to resolve directory " + dirPath + " existence.\n";

                // build URI to get list of the given directory
                UriBuilder uri = new UriBuilder();
                uri.Scheme = Uri.UriSchemeFtp;
                uri.Host = m_IP;
                uri.Path = FilePathToUri(dirPath);

                // create request
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(uri.Uri);
                request.Credentials = m_credentials;
                request.KeepAlive = false;
                request.Method = "NLST"; // nlst = get file list
                request.UseBinary = true;
                request.Proxy = null;

                FtpWebResponse response = null;

                // get response
                try
                {
                    // A missing folder is reported by the server as a failed request, so it
                    // arrives as a WebException rather than as a response.
                    response = (FtpWebResponse)request.GetResponse();
                }
                catch (WebException e)
                {
                    if (e.Response != null)
                    {
                        FtpWebResponse errorResponse = (FtpWebResponse)e.Response;
                        if (errorResponse == null)
                        {
                            throw new Exception("Ftp response was null.");
                        }
                        switch (errorResponse.StatusCode)
                        {
                            // Status 550 (file unavailable) is read as "directory does not exist"
                            // and gives false. Any other error status is rethrown as a failure.
                            case FtpStatusCode.ActionNotTakenFileUnavailable:
                                log = log + "Host response: " + errorResponse.StatusDescription + "\n";
                                log = log + "Directory " + dirPath + " was not found.\n";
                                
                                errorResponse.Close();

                                return false;
                            // This covers login, permission and other server errors, which must
                            // not be mistaken for a missing folder.
                            default:
                                errorResponse.Close();
                                throw new Exception("Failed to get list directory. Host response: " + errorResponse.StatusDescription);
                        }
                    }
                    // With no response (a timeout or an unreachable host) nothing was listed.
                    throw;
                }
                if (response != null)
                {
                    response.Close();
                }

                // A successful listing, even an empty one, counts as proof that the directory
                // exists.
                log = log + "Directory " + dirPath + " found.\n";
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to check directory " + dirPath + " existence. " + ex.Message);
            }
        }

        /// <summary>
        /// Checks FTP connection to host.
        /// No parameters needed for this operation.
        /// This method returns true if connection to host is successful, otherwise it returns false.
        /// </summary>
        public bool CheckConnection(out string log)
        {
            // Every public operation waits half a second before starting, so each call takes at
            // least 500 ms.
            Thread.Sleep(500);
            log = string.Empty;
            bool status = false;
            try
            {
                log = log + "Checking FTP connection...\n";

                // build URI
                UriBuilder uri = new UriBuilder();
                uri.Scheme = Uri.UriSchemeFtp;
                // No path is set, so the listing is for the login root. It is only a probe that
                // login and listing work.
                uri.Host = m_IP;

                // create request
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(uri.Uri);
                request.Credentials = m_credentials;
                request.Method = "NLST"; // nlist = get file list
                request.UseBinary = true;
                request.Proxy = null;
                request.KeepAlive = false;
                // 900000 ms is 15 minutes. Only CheckConnection, UploadFile and DownloadFile set
                // these timeouts; the other requests keep the FtpWebRequest defaults.
                request.Timeout = m_defaultTimeout;
                request.ReadWriteTimeout = m_defaultTimeout;

                // get response
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                // A null response is only left out of the log. The stream call below would then
                // throw and the check would report false.
                if (response != null)
                {
                    log = log + "FTP response: " + response.StatusDescription + "\n";
                }

                //get response stream
                Stream responseStream = null;
                StreamReader reader = null;
                try
                {
                    responseStream = response.GetResponseStream();
                    reader = new StreamReader(responseStream, Encoding.UTF8);
                    // A successfully created reader counts as OK. The listing itself is never
                    // read.
                    if (reader != null)
                    {
                        log = log + "FTP connection status: OK\n";
                        status = true;
                    }
                    else
                    {
                        log = log + "FTP connection status: NOT RESPONDING\n";
                        status = false;
                    }
                }
                finally
                {
                    // close objects
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (responseStream != null)
                    {
                        responseStream.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Public methods do not throw. Any error becomes false, and its message is added
                // to the log.
                log = log + "FTP connection check failed. " + ex.Message + "\n";
                return false;
            }
            return status;
        }

        /// <summary>
        /// This method uploads file to FTP host.
        /// This method gets following parameters:
        /// <para>-File to upload as byte array.</para>
        /// <para>-Full path for file where to upload it.</para>
        /// After successfull upload this method returns true, otherwise it will return false.
        /// </summary>
        public bool UploadFile(byte[] file, string filePath, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;

            try
            {
                log = log + "Uploading file " + filePath +".\n";

                // build URI for target file
                UriBuilder uri = new UriBuilder();
                uri.Scheme = Uri.UriSchemeFtp;
                uri.Host = m_IP;
                // The full file path, folder and name together, is encoded into the URI, so the
                // target folder must already exist on the host.
                uri.Path = FilePathToUri(filePath);
                
                // make FTP request
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(uri.Uri);
                request.Credentials = m_credentials;
                request.Method = "STOR";
                request.UseBinary = true;
                // The declared length always equals the byte array, so an empty array uploads a
                // zero-length file.
                request.ContentLength = file.Length;
                request.Proxy = null;
                request.KeepAlive = false;
                request.Timeout = m_defaultTimeout;
                request.ReadWriteTimeout = m_defaultTimeout;

                // write file to stream
                lock (m_credentials)
                {
                    // Closing the request stream is what completes the STOR transfer. Success is
                    // logged without reading a response.
                    using (Stream fileStream = request.GetRequestStream())
                    {
                        fileStream.Write(file, 0, file.Length);
                    }
                }

                log = log + "Upload succeeded.\n";
            }
            catch (Exception ex)
            {
                log = log + "FTP upload file failed. " + ex.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method downloads file from FTP host.
        /// This method gets following parameter:
        /// <para>- File path relative to host. e.g \\MyFolder\\folder1\\file1.txt</para>
        /// After successfull download this method returns true, otherwise fals.
        /// </summary>
        public bool DownloadFile(out byte[] file, string filePath, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;

            try
            {
                log = log + "Downloading file " + filePath + ".\n";

                // build URI for target file
                UriBuilder uri = new UriBuilder();
                uri.Scheme = Uri.UriSchemeFtp;
                uri.Host = m_IP;
                uri.Path = FilePathToUri(filePath);

                // make FTP request
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(uri.Uri);
                request.Credentials = m_credentials;
                request.Method = "RETR";
                request.UseBinary = true;
                request.Proxy = null;
                request.KeepAlive = false;
                request.Timeout = m_defaultTimeout;
                request.ReadWriteTimeout = m_defaultTimeout;

                // The value starts at 1 only so that the loop runs. It stops when a read returns
                // 0.
                int length = 1;
                int part = 1024;
                List<byte[]> fParts = new List<byte[]>();

                // Closing the response closes its stream and the connection.
                using (WebResponse response = request.GetResponse())
                {
                    while (length != 0)
                    {
                        byte[] filePart = new byte[part];
                        length = response.GetResponseStream().Read(filePart, 0, filePart.Length);
                        // A short read is trimmed to its real length, so every stored part holds only
                        // received bytes. The final 0-byte read adds an empty part, which does not
                        // change the total.
                        if(length < part)
                        {
                            byte[] partReady = new byte[length];
                            System.Array.Copy(filePart, partReady, partReady.Length);
                            filePart = partReady;
                        }
                        fParts.Add(filePart);
                    }
                }

                // The total size is only known after all parts are in. For example, reads of 1024,
                // 1024 and 452 bytes give 2500.
                int sum = 0;
                foreach (byte[] b in fParts)
                {
                    sum += b.Length;
                }

                // Parts are copied back to back in the order they were read, so index always marks
                // the next free byte.
                int index = 0;
                file = new byte[sum];

                foreach (byte[] b in fParts)
                {
                    System.Array.Copy(b, 0, file, index, b.Length);
                    index += b.Length;
                }

                log = log + "Download succeeded.\n";
            }
            catch (Exception ex)
            {
                log = log + "FTP download file failed. " + ex.Message + "\n";
                // On failure, file is null rather than partial data, so callers must check the
                // return value first.
                file = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method deletes file from FTP host.
        /// This method gets file path of file. e.g. \\MyFolder\\subfolder\\file.txt
        /// </summary>
        public bool Delete(string path, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;

            try
            {
                log = log + "Trying to delete " + path + ".\n";

                // build URI for target file
                UriBuilder uri = new UriBuilder();
                uri.Scheme = Uri.UriSchemeFtp;
                uri.Host = m_IP;
                uri.Path = FilePathToUri(path);

                // make FTP request
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(uri.Uri);
                request.Credentials = m_credentials;
                request.KeepAlive = false;
                // A path containing a dot is deleted as a file, and any other path is removed as a
                // directory.
                if (IsDirectory(path, ref log)) // if file to delete is directory
                {
                    request.Method = "RMD"; // rmd = remove directory
                }
                else
                {
                    request.Method = "DELE"; // delete = remove file
                }
                request.UseBinary = true;
                request.Proxy = null;

                // get response
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();

                log = log + "Host response: " + response.StatusDescription + "\n";

                // get response stream
                Stream responseStream = null;
                StreamReader reader = null;

                try
                {
                    responseStream = response.GetResponseStream();

                    reader = new StreamReader(responseStream, Encoding.UTF8);

                    if (reader != null)
                    {
                        // The body of a delete reply is normally empty. Whatever the host sends is
                        // copied into the log.
                        log = log + "Host response stream: " + reader.ReadToEnd() + "\n";
                    }
                }
                finally
                {
                    // close objects
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (responseStream != null)
                    {
                        responseStream.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }

                log = log + path + " deleted successfully." + "\n";
            }
            catch (Exception ex)
            {
                log = log + "FTP delete file failed. " + ex.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method creates directory on FTP host.
        /// This method gets directory path e.g. \\MyFolder\\subfolder\\
        /// </summary>
        public bool MkDir(string dirPath, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;

            try
            {
                log = log + "Creating new directory " + dirPath + ".\n";

                // build URI for target file
                UriBuilder uri = new UriBuilder();
                uri.Scheme = Uri.UriSchemeFtp;
                uri.Host = m_IP;
                // The folder path is encoded whole, trailing backslash included, and MKD creates
                // only this one level.
                uri.Path = FilePathToUri(dirPath);

                // make FTP request
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(uri.Uri);
                request.Credentials = m_credentials;
                request.KeepAlive = false;
                request.Method = "MKD"; // mkd = make directory
                request.UseBinary = true;
                request.Proxy = null;

                // get response
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                // Fetching and closing the response is what sends MKD and surfaces server errors
                // as exceptions.
                Stream responseStream = response.GetResponseStream();
                // close
                responseStream.Close();
                response.Close();

                log = log + "Directory creating succeeded.\n";
            }
            catch (Exception ex)
            {
                log = log + "FTP make dir failed. " + ex.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if file in the given path exists.
        /// Returns true if file exists, otherwise it returns false.
        /// </summary>
        public bool Exist(string path, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;

            try
            {
                // parse path into directory and filename
                string dirPath = string.Empty;
                string fileName = string.Empty;
                // A path ending in a backslash gives an empty file name and is checked as a
                // directory. Any other path is checked as a file in its folder.
                ParseFilePath(path, out dirPath, out fileName);
                if (!fileName.Equals(string.Empty))    // target is file
                {
                    // check if file exist
                    return FileExist(dirPath, fileName, out log);
                }
                // target is directory, check directory existence
                return DirExist(dirPath, out log);
            }
            catch (Exception ex)
            {
                // Unlike the other public methods, this one throws on failure instead of returning
                // false, because its helpers throw.
                throw new Exception("Failed to resolve target " + path + " existence. " + ex.Message + "\n");
            }
        }

        /// <summary>
        /// This method renames file from FTP host.
        /// This method gets following parameters:
        /// <para>1. File path to old file. Use absolute paths with backslashes only. -> \\MyFolder\file1.txt</para>
        /// <para>2. New file name as string. -> file2.txt</para>
        /// </summary>
        public bool Rename(string oldFilePath, string newFileName, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;

            try
            {
                log = log + "Renaming " + oldFilePath + " to " + newFileName + ".\n";

                // build URI for target file
                UriBuilder uri = new UriBuilder();
                uri.Scheme = Uri.UriSchemeFtp;
                uri.Host = m_IP;
                uri.Path = FilePathToUri(oldFilePath);

                // make FTP request
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(uri.Uri);
                request.Credentials = m_credentials;
                request.KeepAlive = false;
                request.Method = "RENAME";
                // Only the new name is given. It is sent to the server as-is, without the encoding
                // applied to the old path.
                request.RenameTo = newFileName;
                request.UseBinary = true;
                request.Proxy = null;

                // get response
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                // As with MKD, the rename takes effect and any error surfaces when the response is
                // fetched. The stream is only closed.
                Stream responseStream = response.GetResponseStream();
                // close
                responseStream.Close();
                response.Close();

                log = log + "Rename succeeded.\n";
            }
            catch (Exception ex)
            {
                log = log + "FTP rename file failed. " + ex.Message + "\n";
                return false;
            }
            return true;
        }
    }
}
