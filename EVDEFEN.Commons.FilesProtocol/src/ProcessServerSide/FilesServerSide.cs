/*
 * Moves job files through the server's processing folder. ExtractFilesFromTempFiles splits each
 * incoming XML file into one file per block per file type and writes them into FilesToProcess,
 * named after the workstation and user. GetFiles then claims files matching a pattern by renaming
 * them to .inprocess and loads them into File_Base objects of one requested type. DeCompressFile
 * unpacks a password-protected ZIP into the same folder, and AddFileToProcess writes a File_Base
 * back out. Failures are written to the Server_Errors trace instead of being thrown, except in
 * AddFileToProcess, which has no handler.
 */
using System.Collections.Generic;
using Ionic.Zip;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.FilesProtocol.RemoteActions;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using EVDEFEN.Commons.SettingsServer;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.Commons.FilesProtocol.ProcessServerSide
{
    public class FilesServerSide
    {
        #region Locks

        protected static object LockInDecompressFiles = "LockInDecompressFiles";

        #endregion

        /// <summary>
        /// Tries up to 10 times, 1 ms apart, to delete a file that may still be held open. Every
        /// failure is swallowed, so the file can still exist after the call and the caller is not
        /// told.
        /// </summary>
        private void DeleteFile(string filePath)
        {
            int attempts = 0;
            while (attempts < 10)
            {
                try
                {
                    File.Delete(filePath);
                    break;
                }
                catch
                {
                    System.Threading.Thread.Sleep(1);
                }
                attempts++;
            }
        }

        public void ExtractFilesFromTempFiles(string dir, string find)
        {
            Settings_Server setts = Settings_Server.Instance;
            // find is a search pattern matched inside dir. Each matching file is expanded into
            // blocks and then deleted, even when part of the expansion failed.
            string[] files = Directory.GetFiles(dir, find);
            foreach (string xmlFilePath in files)
            {
                try
                {
                    // Parses names of the form workstation-user-rest. For dir\PC7-user1-42.xml,
                    // the text before the first '-' is dir\PC7, whose last '\' segment gives PC7,
                    // and the second '-' part gives user1. The directory part must contain no '-'
                    // for these indices to land on the file name.
                    string workstation = xmlFilePath.Split('-')[0].Split('\\')[xmlFilePath.Split('-')[0].Split('\\').Length - 1];
                    string user = xmlFilePath.Split('-')[1];
                    Array arrayFileTypes = Enum.GetValues(typeof(Enum_FilesTypes));
                    
                    foreach (Enum_FilesTypes fileType in arrayFileTypes)
                    {
                        System.Threading.Thread.Sleep(1);
                        // These five types are not extracted here; every other value of the enum
                        // is tried against the same XML file.
                        if (fileType == Enum_FilesTypes.EPL2 || fileType == Enum_FilesTypes.PMJL || fileType == Enum_FilesTypes.KCF || fileType == Enum_FilesTypes.Request || fileType == Enum_FilesTypes.Request_EXTENDED)
                            continue;
                        else
                        {
                            try
                            {
                                File_Base fileInstance = File_Base.GetProcess(fileType);
                                // Types for which GetProcess returns no handler are skipped.
                                if (fileInstance == null)
                                {
                                    continue;
                                }
                                IEnumerable<XElement> blocksContentOfTheFile = fileInstance.LoadBlocksOnXML(xmlFilePath);
                                if (blocksContentOfTheFile != null)
                                {
                                    foreach (XElement bContent in blocksContentOfTheFile)
                                    {
                                        // The 10 ms pause spaces out DateTime.Now.Ticks so that
                                        // consecutive blocks get distinct file names.
                                        System.Threading.Thread.Sleep(10);
                                        try
                                        {
                                            // Each block becomes its own file, such as
                                            // PC7-user1-<ticks>.<extension> in FilesToProcess. If
                                            // that name already exists, the block is dropped.
                                            string completeFileName = Path.Combine(setts.FilesToProcess, workstation + "-" + user + "-" + DateTime.Now.Ticks.ToString() + "." + fileInstance.Extension);
                                            if(!File.Exists(completeFileName))
                                            {
                                                using (XmlWriter writer = XmlWriter.Create(completeFileName, Settings_MFPM.Instance.XMLSettings))
                                                {
                                                    // The block element becomes the root of a new
                                                    // document, written with the shared XML writer
                                                    // settings.
                                                    System.Xml.Linq.XDocument loadedData = new XDocument(bContent);
                                                    loadedData.Save(writer);
                                                }
                                            }
                                            else
                                            { 
                                                
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            TraceManager.GetInstance(Settings_Server.Instance.TraceFolder, "Server_Errors").WriteForcedActive(ex.ToString());
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                TraceManager.GetInstance(Settings_Server.Instance.TraceFolder, "Server_Errors").WriteForcedActive(e.ToString());
                            }
                        }                        
                    }
                }
                catch (Exception e)
                {
                    TraceManager.GetInstance(Settings_Server.Instance.TraceFolder, "Server_Errors").WriteForcedActive(e.ToString());
                }
                // Runs outside the try, so the source file is removed whether or not extraction
                // succeeded.
                DeleteFile(xmlFilePath);
            }
        }

        public List<File_Base> GetFiles(Enum_FilesTypes desireFileType, string dir, string find)
        {
            string[] files = Directory.GetFiles(dir, find);
            if (files.Length == 0)
            {
                return new List<File_Base>(); // no files found.
            }
            List<File_Base> loadedFiles = new List<File_Base>();
            foreach (string file in files)
            {
                // Each file ^..^            
                try
                {
                    // A new instance is made for each file, because each one holds its own path
                    // and loaded content.
                    File_Base fileInstance = File_Base.GetProcess(desireFileType); // The file instance (PMJ, EPL2, KCF - with different cores)..                                     
                    if(fileInstance == null)
                    {
                        continue;
                    }
                    // Renaming to .inprocess claims the file before it is loaded, so the original
                    // name no longer exists in the folder.
                    fileInstance.FullFilePath = Rename(file);
                    // Only files whose load reports success are returned. A failed load leaves the
                    // .inprocess file where it is.
                    if (fileInstance.LoadTempFile(fileInstance.FullFilePath))
                    {
                        loadedFiles.Add(fileInstance);                        
                    }
                }
                catch (Exception e)
                {
                    TraceManager.GetInstance(Settings_Server.Instance.TraceFolder, "Server_Errors").WriteForcedActive(e.ToString());
                }
            }
            return loadedFiles;
        }

        /// <summary>
        /// Renete. Se for KCF então tem apenas um dia e deve ser eliminado no dia seguinte.
        /// </summary>
        private string Rename(string file)
        {
            // Builds day/month/year strings for the file's creation date and for today, so a .kcf
            // file counts as current only when it was created on the server's current calendar
            // day.
            FileInfo fInfo = new FileInfo(file);
            string infoDay = fInfo.CreationTime.Day.ToString() + "/" + fInfo.CreationTime.Month.ToString() + "/" + fInfo.CreationTime.Year.ToString();
            DateTime dtNow = DateTime.Now;
            string dateNowFromServer = dtNow.Day.ToString() + "/" + dtNow.Month.ToString() + "/" + dtNow.Year.ToString();
            // The new name appends .inprocess to the extension; for example, a.kcf becomes
            // a.kcf.inprocess.
            string inProcessFile = file.Replace(fInfo.Extension, fInfo.Extension + ".inprocess");
            // A .kcf file from today is moved to its .inprocess name unless that name is already
            // taken. In that case this copy is deleted as a duplicate.
            if (fInfo.Extension.ToLower() == ".kcf" && infoDay == dateNowFromServer)
            {
                if (!File.Exists(inProcessFile))
                {
                    File.Move(file, inProcessFile);
                }
                else
                {
                    DeleteFile(file);
                }
            }
            else if (fInfo.Extension.ToLower() == ".kcf")
            {
                DeleteFile(file);
            }
            // Any other extension follows the same move-or-delete rule, without the date check.
            if (fInfo.Extension.ToLower() != ".kcf")
            {
                if (!File.Exists(inProcessFile))
                {
                    File.Move(file, inProcessFile);
                }
                else
                {
                    DeleteFile(file);
                }
            }            
            // The .inprocess path is returned in every branch, including the ones that deleted the
            // file instead of moving it.
            return inProcessFile;
        }
     
        /// <summary>
        /// Decompris the files using ZIP and Password.
        /// </summary>
        public bool DeCompressFile(string file, ref int currentFiles)
        {
            // Decompresses the file...            
            try
            {
                int tPasta = 0;
                int tNotPasta = 0;
                bool extractFailed = false;

                Settings_Server setts = Settings_Server.Instance;
                // The password is set before any entry is read, so encrypted entries can be
                // extracted. Entries are extracted one at a time, 100 ms apart, into
                // FilesToProcess, silently overwriting files with the same name.
                using (ZipFile zip = ZipFile.Read(file))
                {
                    zip.CompressionMethod = CompressionMethod.Deflate;
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                    zip.Password = "ZIP_PASSWORD_PLACEHOLDER";
                    zip.Encryption = EncryptionAlgorithm.PkzipWeak;
                    string folder = setts.FilesToProcess;
                    foreach (ZipEntry e in zip)
                    {
                        Thread.Sleep(100); // Wait 0.1 seconds...
                        try
                        {
                            // Entries whose resolved path falls outside the target folder are
                            // counted and skipped, not extracted.
                            if (!IsInsideFolder(folder, e.FileName))
                            {
                                tNotPasta++;
                                continue;
                            }
                            e.Extract(folder, ExtractExistingFileAction.OverwriteSilently);
                            tPasta++;
                        }
                        catch (Exception extractError)
                        {
                            tNotPasta++;
                            // One failed entry does not stop the loop. It does make the method
                            // return false and keep the archive.
                            extractFailed = true;
                            TraceManager.GetInstance(Settings_Server.Instance.TraceFolder, "Server_Errors").WriteForcedActive(extractError.ToString());
                        }
                    }
                }
                if (extractFailed)
                {
                    return false;
                }
                // The archive is deleted only after every entry was handled without an extraction
                // error.
                DeleteFile(file);              
                return true;
            }
            catch(Exception ex)
            {
                // An error opening or reading the archive also returns false and leaves the
                // archive in place.
                TraceManager.GetInstance(Settings_Server.Instance.TraceFolder, "Server_Errors").WriteForcedActive(ex.ToString());
                return false;
            }
        }

        private static bool IsInsideFolder(string folder, string entryName)
        {
            // Resolves the entry against the folder and checks that the result still begins with
            // the folder's full path. An empty or null folder means the current directory.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator keeps sibling folders out. With base C:\proc\, an entry
            // resolving to C:\proc2\x.xml does not match, and ..\x.xml resolves to C:\x.xml and is
            // rejected.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string target = Path.GetFullPath(Path.Combine(basePath, entryName));
            // The prefix comparison ignores case.
            return target.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes the file through its own WriteFile, into folderToSave when one is given and into
        /// FilesToProcess when it is null or empty. It returns whatever WriteFile returns, and
        /// exceptions are not caught here.
        /// </summary>
        public string  AddFileToProcess(Trace trace, File_Base file, int version, string folderToSave = null)
        {
            if (string.IsNullOrEmpty(folderToSave))
            {
                Settings_Server setts = Settings_Server.Instance;
                string newFileW = file.WriteFile(trace, setts.FilesToProcess, file.SubClientName, version, file.FileType);
                return newFileW;
            }
            else
            {
                string newFileW = file.WriteFile(trace, folderToSave, file.SubClientName, version, file.FileType);
                return newFileW;
            }
        }
    
    }
}
