/*
 * Bills text files through Billing_SAP at an interval taken from settings.SAP. Each pass with
 * billing enabled moves every .txt file from the collect path into WorkFolder, then DoParser bills
 * each local file. A compressed copy of each billed file kept in the cache folder lets
 * WasProcessed spot a repeat by line count, and a repeat is only backed up under a -Repetido name
 * and deleted. Each file step has its own try, so one failure does not stop the steps after it.
 */
namespace EVDEFEN.MFPM.Service.Processes
{
    using EVDEFEN.Commons.Core.EnumsControl;
    using EVDEFEN.Commons.Core.ProcessControl.Processes;
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.MFPM.Billing.SAP;
    using System;
    using System.IO;
    using System.Threading;
    using Core = EVDEFEN.Commons.Core.Core;

    public class Process_SAP : Process_Base
    {
        public override void SetIntervalSeconds()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            // CollectTime is in hours, so a value of 6 gives 21600 seconds between passes.
            this.IntervalSeconds = (int)TimeSpan.FromHours(settings.SAP.CollectTime).TotalSeconds;
        }

        public override void Execute()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Root-Process_SAP");
            trace.Write("Aguardando 1 minuto");
            // The 60-second start delay is skipped when IsAgentDebug is set.
            if (!settings.IsAgentDebug)
            {
                this.WaitSeconds((int)TimeSpan.FromMinutes(1).TotalSeconds);
            }
            while (Running)
            {
                trace.Write("Iniciando...");
                try
                {
                    // With billing disabled the pass only waits, so the setting is read again
                    // every interval.
                    if (!settings.SAP.EnableBilling)
                    {
                        trace.Write("Bilhetagem SAP não ativada");
                        trace.Write("Aguardando " + settings.SAP.CollectTime.ToString() + " horas");
                        this.WaitSeconds(this.IntervalSeconds);
                        continue;
                    }
                    if (!string.IsNullOrEmpty(settings.SAP.CollectPath))
                    {
                        try
                        {
                            string[] files = Directory.GetFiles(settings.SAP.CollectPath, "*.txt");
                            trace.Write("Arquivos remotos encontrados: " + files.Length.ToString());
                            foreach (string file in files)
                            {
                                Thread.Sleep(10);
                                if (!Running)
                                {
                                    trace.Write("Solicitado parada do serviço");
                                    break;
                                }
                                try
                                {
                                    trace.Write("Arquivo original: " + file);
                                    FileInfo fileInfo = new FileInfo(file);
                                    string remoteFile = file;
                                    string localFile = Path.Combine(settings.WorkFolder, fileInfo.Name);
                                    // Moving rather than copying empties the collect path; if the
                                    // move fails, for example because a file of that name already
                                    // sits in WorkFolder, the error is logged and the file stays
                                    // where it was.
                                    File.Move(remoteFile, localFile);
                                    trace.Write("Copiou: " + remoteFile + " para: " + localFile);
                                }
                                catch (Exception ex)
                                {
                                    trace.Write("Não copiou: " + file + ", erro: " + ex.ToString());
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            trace.Write("Erro: " + ex.ToString());
                        }
                    }
                    try
                    {
                        // Runs even when no collect path is set, so files already in WorkFolder
                        // are still billed.
                        DoParser(trace);
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception ex)
                {
                    trace.Write("Erro: " + ex.ToString());
                }
                trace.Write("Aguardando " + settings.SAP.CollectTime.ToString() + " horas");
                this.WaitSeconds(this.IntervalSeconds);
            }
        }

        /// <summary>
        /// Treats a local file as already billed when a cache file of the same name exists and,
        /// once decompressed, has the same number of lines: 120 local lines against 120 cached
        /// lines returns true, 121 against 120 returns false. Any exception while reading gives
        /// false, so the file is billed.
        /// </summary>
        private bool WasProcessed(FileInfo file)
        {
            string cacheFile = "";
            cacheFile = Path.Combine(Settings_MFPM.Instance.Printer_Toshiba.SAPCache, file.Name);
            if (File.Exists(cacheFile))
            {
                ////compara tamanho 
                try
                {
                    Core.Instance.Compress.DecompressFile(cacheFile);
                    int fileLineCount = File.ReadAllLines(file.FullName).Length;
                    int cacheLineCount = File.ReadAllLines(cacheFile).Length;
                    // The cache copy is compressed again after counting so it stays in the form
                    // DoParser leaves it.
                    Core.Instance.Compress.CompressFile(cacheFile);
                    if (fileLineCount == cacheLineCount)
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        private void DoParser(Trace trace)
        {
            trace.Write("Iniciando...");

            // One Billing_SAP instance serves every file of this pass.
            Billing_SAP billing = new Billing_SAP();
            string[] files = Directory.GetFiles(Settings_MFPM.Instance.WorkFolder, "*.txt");
            trace.Write("Arquivos locais encontrados: " + files.Length.ToString());
            foreach (string file in files)
            {
                Thread.Sleep(10);
                if (!Running)
                {
                    trace.Write("Solicitado parada do serviço");
                    break;
                }
                bool wasProcessed = false;
                FileInfo fileInfo = new FileInfo(file);
                if (WasProcessed(fileInfo))
                {
                    trace.Write("Arquivo já processado anteriormente... [" + file + "]");
                    wasProcessed = true;
                }
                if (!wasProcessed)
                {
                    try
                    {
                        trace.Write("Processar o arquivo: " + file);
                        // A billing failure is swallowed, so the file is still cached and deleted
                        // below and will not be billed on a later pass.
                        billing.Process(file, trace);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        trace.Write("Armazenar o arquivo: " + file);
                        trace.SaveCopyFileToBackup("SAP", file);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        string cacheFile = Path.Combine(Settings_MFPM.Instance.Printer_Toshiba.SAPCache, fileInfo.Name);
                        trace.Write("Armazenar em cache: " + cacheFile);
                        // Overwrites any older cache copy of the same name; this is the copy
                        // WasProcessed compares against next time.
                        File.Copy(file, cacheFile, true);
                        Core.Instance.Compress.CompressFile(cacheFile);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        trace.Write("Apagar o arquivo: " + file);
                        trace.Write(this.DeleteFile(file));
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    trace.Write("Atenção, não será bilhetado novamente");
                    // For "report.txt" this gives "report-Repetido.txt"; Replace removes every
                    // occurrence of the extension text in the name, not only the last one.
                    string repeatedFile = fileInfo.Name.Replace(fileInfo.Extension, "") + "-Repetido" + fileInfo.Extension;
                    try
                    {
                        trace.Write("Armazenar o arquivo: " + file);
                        trace.SaveCopyFileToBackup("SAP", file, repeatedFile);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        trace.Write("Apagar o arquivo: " + file);
                        // The repeat is deleted as well, so it is not met again on the next pass.
                        trace.Write(this.DeleteFile(file));
                    }
                    catch (Exception)
                    {
                    }
                }
                fileInfo = null;
            }
        }
    }
}
