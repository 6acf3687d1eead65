using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.ProcessControl.Processes;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.FilesProtocol.RemoteActions;
using EVDEFEN.Commons.NetworkProtocol.Packets;
using EVDEFEN.Commons.SettingsMFPM;
using Ionic.Zip;
using System.Diagnostics;
using System.Threading;
using System.Collections.Concurrent;
using Trace = EVDEFEN.Commons.Core.TraceControl.Trace;

namespace EVDEFEN.Commons.FilesProtocol.ProcessClientSide
{
    public abstract class FilesClientSide
    {
        protected static object LockInSendOrAddFiles = "SendOrAddFiles";
        protected static object LockInFilesListControl_KCF = "FilesListControl_KCF";
        protected static object LockInFilesListControl_KSF = "FilesListControl_KSF";
        protected static object LockInFilesListControl_KMF = "FilesListControl_KMF";
        protected static object LockInFilesListControl_KEF = "FilesListControl_KEF";
        protected static Dictionary<String, File_Base> _filesListControl_KEF = null;
        protected static Dictionary<String, File_Base> _filesListControl_KMF = null;
        protected static Dictionary<String, File_Base> _filesListControl_KSF = null;
        protected static Dictionary<String, File_Base> _filesListControl_KCF = null;
        protected static Dictionary<String, File_Base> FilesListControl_KEF
        {
            get
            {
                if (_filesListControl_KEF == null)
                {
                    _filesListControl_KEF = new Dictionary<string, File_Base>();
                }
                return FilesClientSide._filesListControl_KEF;
            }
        }
        protected static Dictionary<String, File_Base> FilesListControl_KMF
        {
            get
            {
                if (_filesListControl_KMF == null)
                {
                    _filesListControl_KMF = new Dictionary<string, File_Base>();
                }
                return FilesClientSide._filesListControl_KMF;
            }
        }
        protected static Dictionary<String, File_Base> FilesListControl_KSF
        {
            get
            {
                if (_filesListControl_KSF == null)
                {
                    _filesListControl_KSF = new Dictionary<string, File_Base>();
                }
                return FilesClientSide._filesListControl_KSF;
            }
        }
        protected static Dictionary<String, File_Base> FilesListControl_KCF
        {
            get
            {
                if (_filesListControl_KCF == null)
                {
                    _filesListControl_KCF = new Dictionary<string, File_Base>();
                }
                return FilesClientSide._filesListControl_KCF;
            }
        }

        public Enum_ServerChannelTypes ChannelType { get; protected set; }

        public abstract Boolean ConnectionTest(String clientKey, out String error);
        public abstract Boolean CheckUpdates(DelegatedMethod stopMethod);
        protected abstract void SendExistsBinFiles(String[] files, Trace trace, ref Boolean running);
        public abstract void StopActions();
        public abstract List<RemoteAction> GetRemoteActions(String collectorIdentification, Trace trace);
        public abstract void VerifyServerAddresses(Trace trace);

        private List<String> GetLines(String fileName)
        {
            List<String> lines = new List<string>();
            String text = File.ReadAllText(fileName).Replace("\"", "");
            text = text.Replace("\r", "");
            String[] split = text.Split('\n');
            foreach (String current in split)
            {
                String text2 = current.Replace("\"", "");
                lines.Add(text2);
            }
            return lines;
        }
        public virtual void CompressAndSendFiles(ref Boolean running, Trace trace)
        {
            try
            {
                lock (LockInSendOrAddFiles)
                {
                    trace.Write("Buscando arquivos...");
                    String cleanedTxt = "";
                    String txt = "";
                    String[] files = Directory.GetFiles(Settings_MFPM.Instance.WorkFolder, "*.ksp");
                    List<Table_PrintersJobs> jobsList = new List<Table_PrintersJobs>();
                    StringBuilder sb = new StringBuilder();
                    trace.Write("total de arquivos .KSP - " + files.Count().ToString());
                    foreach (String file in files)
                    {
                        String[] partFile = null;
                        try
                        {
                            FileInfo filename = new FileInfo(file);
                            partFile = filename.Name.Split('.');
                            List<String> linhas = GetLines(file);
                            sb.Clear();
                            foreach (String item in linhas)
                            {
                                try
                                {
                                    sb.AppendLine(item);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            File.WriteAllText(Settings_MFPM.Instance.WorkFolder + partFile[0] + ".kbf", sb.ToString());
                        }
                        catch
                        {
                            trace.Write("falha ao salvar arquivo .KSP");
                        }
                        try
                        {
                            if (File.Exists(Settings_MFPM.Instance.WorkFolder + partFile[0] + ".ksp"))
                            {
                                File.Delete(Settings_MFPM.Instance.WorkFolder + partFile[0] + ".ksp");
                            }
                        }
                        catch (Exception ex)
                        {
                            trace.Write("falha ao excluir arquivo .KSP - " + ex.Message);
                            try
                            {
                                System.Threading.Thread.Sleep(10000);
                                if (File.Exists(Settings_MFPM.Instance.WorkFolder + "\\" + partFile[0] + ".ksp"))
                                {
                                    File.Delete(Settings_MFPM.Instance.WorkFolder + "\\" + partFile[0] + ".ksp");
                                }
                            }
                            catch (Exception ex1)
                            {
                                trace.Write("falha ao excluir arquivo .KSP2 - " + ex1.Message);
                                try
                                {
                                    System.Threading.Thread.Sleep(5000);
                                    if (File.Exists(Settings_MFPM.Instance.WorkFolder + "\\" + partFile[0] + ".ksp"))
                                    {
                                        File.Delete(Settings_MFPM.Instance.WorkFolder + "\\" + partFile[0] + ".ksp");
                                    }
                                }
                                catch (Exception ex2)
                                {
                                    trace.Write("falha ao excluir arquivo .KSP3 - " + ex2.Message);
                                }
                            }
                        }
                    }

                    var fileTypes = Enum.GetValues(typeof(Enum_FilesTypes));
                    var files2 = new List<string>();
                    foreach (var ft in fileTypes)
                    {
                        try
                        {
                            System.Threading.Thread.Sleep(5);
                            if (ft.ToString() != "KSP")
                            {
                                var fs = Directory.GetFiles(Settings_MFPM.Instance.WorkFolder, "*." + ft.ToString().ToLower());
                                files2.AddRange(fs);
                                if (files2.Count >= 4000)
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    CompressFiles(files2, true, trace);
                    System.Threading.Thread.Sleep(100);
                    trace.Write("enviar...");
                    try
                    {
                        var binFiles = Directory.GetFiles(Settings_MFPM.Instance.WorkFolder, "*.bin");
                        SendExistsBinFiles(binFiles, trace, ref running);
                    }
                    catch (Exception ex)
                    {
                        trace.Write("erro no SendExistsBinFiles - " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                trace.Write("erro no catch do CompressAndSendFiles - " + ex.Message);
            }
        }
        public virtual Boolean ExecuteUpdate(String fileName, Trace trace)
        {
            try
            {
                Process process = new Process();
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = fileName;
                process.StartInfo.Arguments = " /S";
                bool ok = process.Start();
                if (ok)
                {
                    trace.Write("Chamou: " + fileName + " /S");
                    return true;
                }
                else
                {
                    trace.Write("Chamou: " + fileName + " /S com FALSE");
                    return false;
                }
            }
            catch (Exception ex)
            {
                trace.Write("Erro: " + ex.ToString());
                return false;
            }
        }
        private void DeleteFile(String filePath)
        {
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    File.Delete(filePath);
                    Thread.Sleep(2);
                    return;
                }
                catch
                {
                    continue;
                }
            }
        }
        private void CompressFiles(List<string> files, Boolean deletefileAfter, Trace trace)
        {
            try
            {
                if (files.Count < 1)
                {
                    trace.Write("Nenhum arquivo temporário para compactar");
                    return;
                }
                trace.Write("Arquivos temp: " + files.Count);
                Thread.Sleep(1);

                String filePath = Path.Combine(Settings_MFPM.Instance.WorkFolder, Settings_MFPM.Instance.SubClient + "-3-" + DateTime.Now.Ticks.ToString() + ".bin");
                using (ZipFile zip = new ZipFile(filePath))
                {
                    trace.Write("Adicionando temporário");
                    zip.TempFileFolder = Settings_MFPM.Instance.WorkFolder;
                    zip.CompressionMethod = CompressionMethod.Deflate;
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.Level6;
                    zip.Password = "<ZIP_PASSWORD>";
                    zip.Encryption = EncryptionAlgorithm.None;

                    foreach (string item in files)
                    {
                        Thread.Sleep(1);
                        try
                        {
                            trace.Write("Adicionando: " + item);
                            zip.AddFile(item, "");
                            trace.Write("Adicionado com sucesso");
                        }
                        catch (Exception ex)
                        {
                            trace.Write("Falhou: " + ex.ToString());
                        }
                    }

                    zip.Save();
                }
                trace.Write("Concluído");
            }
            catch (Exception ex)
            {
                trace.Write("Erro desconhecido: " + ex.ToString());
            }
            if (deletefileAfter)
            {
                foreach (var item in files)
                {
                    try
                    {
                        File.Delete(item);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public virtual String AddTempFile(File_Base file, Boolean notSendEqualLastValue = true, Trace trace = null)
        {
            try
            {
                if (file.FileType == Enum_FilesTypes.KBF)
                {
                    notSendEqualLastValue = false;
                }
            }
            catch (Exception) { }
            if (notSendEqualLastValue)
            {
                Boolean isEqual = false;
                switch (file.FileType)
                {
                    case Enum_FilesTypes.KAF:
                        break;
                    case Enum_FilesTypes.KBF:
                        break;
                    case Enum_FilesTypes.KCF:
                        lock (LockInFilesListControl_KCF)
                        {
                            try
                            {
                                if (!FilesListControl_KCF.ContainsKey(file.SerialNumber))
                                {
                                    FilesListControl_KCF.Add(file.SerialNumber, file);
                                }
                                else
                                {
                                    File_KCF lastFile = (File_KCF)FilesListControl_KCF[file.SerialNumber];
                                    File_KCF nowFile = (File_KCF)file;
                                    isEqual = lastFile.IsEqual(nowFile);
                                }
                            }
                            catch (Exception) { }
                        }
                        break;
                    case Enum_FilesTypes.KMF:
                        lock (LockInFilesListControl_KMF)
                        {
                            try
                            {
                                if (!FilesListControl_KMF.ContainsKey(file.SerialNumber))
                                {
                                    FilesListControl_KMF.Add(file.SerialNumber, file);
                                }
                                else
                                {
                                    File_KMF lastFile = (File_KMF)FilesListControl_KMF[file.SerialNumber];
                                    File_KMF nowFile = (File_KMF)file;
                                    isEqual = lastFile.IsEqual(nowFile);
                                }
                            }
                            catch (Exception) { }
                        }
                        break;
                    case Enum_FilesTypes.KEF:
                        lock (LockInFilesListControl_KEF)
                        {
                            try
                            {
                                if (!FilesListControl_KEF.ContainsKey(file.SerialNumber))
                                {
                                    FilesListControl_KEF.Add(file.SerialNumber, file);
                                }
                                else
                                {
                                    File_KEF lastFile = (File_KEF)FilesListControl_KEF[file.SerialNumber];
                                    File_KEF nowFile = (File_KEF)file;
                                    isEqual = lastFile.IsEqual(nowFile);
                                }
                            }
                            catch (Exception) { }
                        }
                        break;
                    case Enum_FilesTypes.KTF:
                        break;
                    case Enum_FilesTypes.KSF:
                        lock (LockInFilesListControl_KSF)
                        {
                            try
                            {
                                if (!FilesListControl_KSF.ContainsKey(file.SerialNumber))
                                {
                                    FilesListControl_KSF.Add(file.SerialNumber, file);
                                }
                                else
                                {
                                    File_KSF lastFile = (File_KSF)FilesListControl_KSF[file.SerialNumber];
                                    File_KSF nowFile = (File_KSF)file;
                                    isEqual = lastFile.IsEqual(nowFile);
                                }
                            }
                            catch (Exception) { }
                        }
                        break;
                    case Enum_FilesTypes.KSP:
                        break;
                }
                if (isEqual)
                {
                    try
                    {
                        if (file.FileType == Enum_FilesTypes.KSF)
                            ((File_KSF)file).NotChangedState = true;
                        else
                            return "hasSended";
                    }
                    catch (Exception) { }
                }
            }

            if (file.FileType == Enum_FilesTypes.KBF)
            {
                if (((File_KBF)file).JobsList.Count == 0)
                {
                    return "Sem jobs na lista";
                }
            }
            String path = "";
            int fileVersion = GetFileVersion(file.FileType);
            try
            {
                if (trace == null)
                {
                    path = file.WriteFile(Settings_MFPM.Instance.WorkFolder, Settings_MFPM.Instance.SubClient, fileVersion, file.FileType);
                }
                else
                {
                    path = file.WriteFile(trace, Settings_MFPM.Instance.WorkFolder, Settings_MFPM.Instance.SubClient, fileVersion, file.FileType);
                }
            }
            catch (Exception) { }
            switch (file.FileType)
            {
                case Enum_FilesTypes.KAF:
                    break;
                case Enum_FilesTypes.KBF:
                    break;
                case Enum_FilesTypes.KCF:
                    lock (LockInFilesListControl_KCF)
                    {
                        try
                        {
                            if (!FilesListControl_KCF.ContainsKey(file.SerialNumber))
                            {
                                FilesListControl_KCF.Add(file.SerialNumber, file);
                            }
                            else
                            {
                                FilesListControl_KCF[file.SerialNumber] = file;
                            }
                        }
                        catch (Exception) { }
                    }
                    break;
                case Enum_FilesTypes.KMF:
                    lock (LockInFilesListControl_KMF)
                    {
                        try
                        {
                            if (!FilesListControl_KMF.ContainsKey(file.SerialNumber))
                            {
                                FilesListControl_KMF.Add(file.SerialNumber, file);
                            }
                            else
                            {
                                FilesListControl_KMF[file.SerialNumber] = file;
                            }
                        }
                        catch (Exception) { }
                    }
                    break;
                case Enum_FilesTypes.KEF:
                    lock (LockInFilesListControl_KEF)
                    {
                        try
                        {
                            if (!FilesListControl_KEF.ContainsKey(file.SerialNumber))
                            {
                                FilesListControl_KEF.Add(file.SerialNumber, file);
                            }
                            else
                            {
                                FilesListControl_KEF[file.SerialNumber] = file;
                            }
                        }
                        catch (Exception) { }
                    }
                    break;
                case Enum_FilesTypes.KTF:
                    break;
                case Enum_FilesTypes.KSF:
                    lock (LockInFilesListControl_KSF)
                    {
                        try
                        {
                            if (!FilesListControl_KSF.ContainsKey(file.SerialNumber))
                            {
                                FilesListControl_KSF.Add(file.SerialNumber, file);
                            }
                            else
                            {
                                FilesListControl_KSF[file.SerialNumber] = file;
                            }
                        }
                        catch (Exception) { }
                    }
                    break;
                case Enum_FilesTypes.KSP:
                    break;
            }
            return path;
        }

        private int GetFileVersion(Enum_FilesTypes fileType)
        {
            int version = 0;
            switch (fileType)
            {
                case Enum_FilesTypes.KSF:
                    version = 4;
                    break;
                case Enum_FilesTypes.KCF:
                    version = 3;
                    break;
                case Enum_FilesTypes.KBF:
                    version = 3;
                    break;
                case Enum_FilesTypes.KMF:
                    version = 3;
                    break;
                case Enum_FilesTypes.KEF:
                    version = 3;
                    break;
                case Enum_FilesTypes.KSP:
                    version = 1;
                    break;
                case Enum_FilesTypes.KTF:
                    version = 1;
                    break;
                case Enum_FilesTypes.KTS:
                    version = 1;
                    break;
                case Enum_FilesTypes.KUP:
                    version = 1;
                    break;
                case Enum_FilesTypes.KAF:
                    version = 1;
                    break;
                default:
                    version = 2;
                    break;
            }
            return version;
        }
    }
}
