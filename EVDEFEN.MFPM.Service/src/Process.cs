using System;
using System.Collections.Generic;
using System.IO;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.PoolControl;
using EVDEFEN.MFPM.Service.Processes;
using EVDEFEN.MFPM.Service.ProcessesUnique;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.Service.CollectInformations;

namespace EVDEFEN.MFPM.Service
{
    /// <summary>
    /// Owns every started worker so Stop can signal them all; Start must run before Stop, because
    /// Stop walks _ProcessesList.
    /// </summary>
    public class Process
    {
        private List<MFPMProcess> _ProcessesList;

        public Process() { }

        public void Start()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Service");
            // Clears the change flag before the migrations below, which write settings.
            settings.HasChanged = false;

            _ProcessesList = new List<MFPMProcess>();

            // Migrations run before any worker starts, so workers read the migrated settings; a
            // nonzero result is only traced and startup continues.
            HotFixes hotFix = new HotFixes();
            int iHotFix = hotFix.Apply();
            if (iHotFix == 0)
                trace.Write("HotFixes OK");
            else
                trace.Write("HotFixes Erro: " + iHotFix.ToString());

            try
            {
                // The pool is set up before the collectors that use it start.
                Commons.PoolControl.Pools pools = Commons.PoolControl.Pools.Instance;
                pools.PoolInit();
                trace.Write("PoolInit OK---------------------");
            }
            catch (Exception) { }

            try
            {
                // Client processes go first because they load the printer list with Load(true),
                // which the exclusive printer step reloads with Load(false).
                RunClientProcess();
                trace.Write("RunClientProcess OK-------------");
            }
            catch (Exception) { }

            // Each group has its own try so a failure in one still lets the others start.
            try
            {
                RunExclusivePrintersProcess();
                trace.Write("RunExclusivePrintersProcess OK--");
            }
            catch (Exception) { }

            try
            {
                RunGeneralPrintersProcess();
                trace.Write("RunGeneralPrintersProcess OK----");
                trace.Write("Todos os processos iniciados");
                trace.Write("--------------------------------");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Order matters: workers are signalled first, then the protocol, then the pools, so no
        /// worker is left without them. Stop does not wait for threads to finish.
        /// </summary>
        public void Stop()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Service");

            trace.Write("--------------------------------");
            trace.Write("Parando processos");

            try
            {
                foreach (MFPMProcess process in _ProcessesList)
                {
                    process.Stop();
                }

                _ProcessesList.Clear();
                // Set to null, so a second Stop call throws inside this try and only traces an
                // error.
                _ProcessesList = null;

                trace.Write("MFPMProcess OK");
            }
            catch { trace.Write("MFPMProcess erro"); }

            try
            {
                // The false argument is passed through to GetInstace as shown; the returned
                // protocol's Stop result decides the trace line.
                Commons.FilesProtocol.Protocol protocol = Commons.FilesProtocol.Protocol.GetInstace(settings.ServerChannelType, false);

                if (protocol.Stop())
                    trace.Write("Protocol OK");
                else
                    trace.Write("Protocol erro 1");
            }
            catch { trace.Write("Protocol erro 2"); }

            try
            {
                Commons.PoolControl.Pools.Instance.Close();

                trace.Write("Pool OK");
            }
            catch { trace.Write("Pool erro"); }

            trace.Write("--------------------------------");
        }

        /// <summary>
        /// Each collector starts only when its setting is on; the settings come from the migrations
        /// applied at startup.
        /// </summary>
        private void RunGeneralPrintersProcess()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "Service");

            /// Coleta Informações das Impressoras.
            try
            {
                if (settings.CollectOnPrinters)
                {
                    Collect_KSF c_KSF = new Collect_KSF();
                    c_KSF.Start("Collect_KSF");
                    _ProcessesList.Add(c_KSF);
                    trace.Write("Collect_KSF OK");
                }
            }
            catch (Exception) { }

            /// Coleta Dados de Contadores.
            try
            {
                if (settings.CollectCounters)
                {
                    Collect_KCF c_KCF = new Collect_KCF();
                    c_KCF.Start("Collect_KCF");
                    _ProcessesList.Add(c_KCF);
                    trace.Write("Collect_KCF OK");
                    trace.Write("teste kbf:" + settings.CollectBillingInfo.ToString());
                }
            }
            catch (Exception) { }

            /// Coleta Dados de Faturamento.
            try
            {
                if (settings.CollectBillingInfo)
                {
                    Collect_KBF c_KBF = new Collect_KBF();
                    c_KBF.Start("Collect_KBF");
                    _ProcessesList.Add(c_KBF);
                    trace.Write("Collect_KBF OK");
                }
            }
            catch (Exception)
            {
                trace.Write("Process: Erro na execução do Collect_KBF");
            }
        }

        /// <summary>
        /// Returns the file's lines with every double quote and carriage return removed; a trailing
        /// newline gives a last empty entry.
        /// </summary>
        private List<string> GetLines(string fileName)
        {
            List<string> lines = new List<string>();

            string result = File.ReadAllText(fileName).Replace("\"", "");

            result = result.Replace("\r", "");

            string[] linesFile = result.Split(new Char[] { '\n' });

            foreach (string line in linesFile)
            {
                // Quotes were already removed from the whole text above, so this replace finds
                // none.
                string lineFull = line.Replace("\"", "");

                lines.Add(lineFull);
            }

            return lines;
        }

        private void RunClientProcess()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Service");

            PrintersManager printersManager = PrintersManager.Instance;
            printersManager.Load(true);

            trace.Write("Start - RunClientProcess....");

            /// Procura novas impressoras.
            try
            {
                Process_FindNewPrinters process_FindNewPrinters = new Process_FindNewPrinters();
                process_FindNewPrinters.Start("Process_FindNewPrinters");
                _ProcessesList.Add(process_FindNewPrinters);
                trace.Write("Process_FindNewPrinters OK");
            }
            catch (Exception) { }

            try
            {
                Process_KMF process_KMF = new Process_KMF();
                process_KMF.Start("Process_KMF");
                _ProcessesList.Add(process_KMF);
                trace.Write("Process_KMF OK");
            }
            catch (Exception) { }

            try
            {
                Process_KRF process_KRF = new Process_KRF();
                process_KRF.Start("Process_KRF");
                _ProcessesList.Add(process_KRF);
                trace.Write("Process_KRF OK");
            }
            catch (Exception) { }

            /// Insere no SAP.
            try
            {
                Process_SAP process_SAP = new Process_SAP();
                process_SAP.Start("Process_SAP");
                _ProcessesList.Add(process_SAP);
                trace.Write("Process_SAP OK");
            }
            catch (Exception) { }

            /// Envia arquivos para o Server.
            try
            {
                Process_SendFiles process_SendFiles = new Process_SendFiles();
                process_SendFiles.Start("Process_SendFiles");
                _ProcessesList.Add(process_SendFiles);
                trace.Write("Process_SendFiles OK");
            }
            catch (Exception) { }

            try
            {
                // The updater gets Stop as a callback so it can shut all workers down before
                // updating.
                Process_Update process_Update = new Process_Update(new Commons.Core.ProcessControl.Processes.DelegatedMethod(Stop));
                process_Update.Start("Process_Update");
                _ProcessesList.Add(process_Update);
                trace.Write("Process_Update OK");
            }
            catch (Exception) { }

            try
            {
                Process_ServerAddresses process_ServerAddresses = new Process_ServerAddresses();
                process_ServerAddresses.Start("Process_ServerAddresses");
                _ProcessesList.Add(process_ServerAddresses);
                trace.Write("Process_ServerAddresses OK");
            }
            catch (Exception) { }

            try
            {
                Process_Reiniciar process_Reiniciar = new Process_Reiniciar();
                process_Reiniciar.Start("Process_Reiniciar");
                _ProcessesList.Add(process_Reiniciar);
                trace.Write("Process_Reiniciar OK");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Starts the per-job billing workers of each Ricoh (print, copy and scan, fax) and Samsung
        /// printer, named with the printer IP so threads can be told apart; other makers get none.
        /// </summary>
        private void RunExclusivePrintersProcess()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Service");

            /// Coleta Dados de Faturamento.
            if (settings.CollectBillingInfo)
            {
                PrintersManager printersManager = PrintersManager.Instance;
                printersManager.Load(false);

                try
                {
                    // An exception anywhere in the loop skips the remaining printers.
                    foreach (Printer printer in printersManager.PrintersList)
                    {
                        switch (printer.Manufacturer)
                        {
                            case Enum_Manufacturers.Ricoh:
                                if (settings.CollectBillingInfo)
                                {
                                    try
                                    {
                                        ProcessUnique_RicohPrintJobs process_RicohPrintJobs = new ProcessUnique_RicohPrintJobs(printer);
                                        process_RicohPrintJobs.Start("ProcessUnique_RicohPrintJobs - " + printer.IpAddress);
                                        _ProcessesList.Add(process_RicohPrintJobs);
                                        trace.Write("ProcessUnique_RicohPrintJobs " + printer.IpAddress + " OK");
                                    }
                                    catch (Exception) { }

                                    try
                                    {
                                        ProcessUnique_RicohCopyJobs process_RicohCopyJobs = new ProcessUnique_RicohCopyJobs(printer);
                                        process_RicohCopyJobs.Start("ProcessUnique_RicohCopyJobs - " + printer.IpAddress);
                                        _ProcessesList.Add(process_RicohCopyJobs);
                                        trace.Write("ProcessUnique_RicohCopyJobs " + printer.IpAddress + " OK");
                                    }
                                    catch (Exception) { }

                                    try
                                    {
                                        ProcessUnique_RicohFaxJobs process_RicohFaxJobs = new ProcessUnique_RicohFaxJobs(printer);
                                        process_RicohFaxJobs.Start("ProcessUnique_RicohFaxJobs - " + printer.IpAddress);
                                        _ProcessesList.Add(process_RicohFaxJobs);
                                        trace.Write("ProcessUnique_RicohFaxJobs " + printer.IpAddress + " OK");
                                    }
                                    catch (Exception) { }
                                }
                                break;

                            case Enum_Manufacturers.Samsung:
                                if (settings.CollectBillingInfo)
                                {
                                    try
                                    {
                                        ProcessUnique_SamsungBilling process_SamsungBilling = new ProcessUnique_SamsungBilling(printer);
                                        process_SamsungBilling.Start("ProcessUnique_SamsungBilling - " + printer.IpAddress);
                                        _ProcessesList.Add(process_SamsungBilling);
                                        trace.Write("ProcessUnique_SamsungBilling " + printer.IpAddress + " OK");
                                    }
                                    catch (Exception) { }
                                }
                                break;
                        }
                    }
                }
                catch (Exception) { }
            }

        }
    }
}
