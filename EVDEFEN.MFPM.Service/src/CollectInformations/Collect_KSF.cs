/*
 * Polls every configured printer over SNMP on a fixed interval and writes one KSF status file per
 * printer through the server channel's client side. Execute runs while Running is set. Each pass
 * reloads the printer list, takes the Pools.Instance.Collect_SF entry keyed by each printer's IP,
 * starts a ProcessClass thread for that printer, then sleeps TimeCollectPrinterInfo minutes. Each
 * thread pings the printer, reads the device, compares serials, refreshes toner, unit and counter
 * data, then derives empty-toner flags and writes the file under one shared lock. The four
 * empty-toner flags are static, so every thread reads and writes the same values.
 */
using System;
using System.Linq;
using System.Threading;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.Commons.PoolControl;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using Microsoft.Win32;
using File_KSF = EVDEFEN.Commons.FilesProtocol.FilesStruct.File_KSF;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using EVDEFEN.Commons.FilesProtocol;

namespace EVDEFEN.MFPM.Service.CollectInformations
{
    /// <summary>
    /// Running and WaitSeconds, used throughout Execute, are inherited from Collect_Base; Execute
    /// is the loop the base runs.
    /// </summary>
    public class Collect_KSF : Collect_Base
    {
        /// <summary>
        /// GetStatusToner writes these four flags and DoCreateKSF and DoKsfNetworkless read them.
        /// Because they are static, every ProcessClass thread in the process sees one copy, and a
        /// value is only meaningful for the printer whose thread last set it.
        /// </summary>
        private static bool IsTonerMagentaEmpty;
        private static bool IsTonerYellowEmpty;
        private static bool IsTonerBlackEmpty;
        private static bool IsTonerCyanEmpty;

        /// <summary>
        /// The dispatch loop does not wait for the printer threads it starts. It only hands each
        /// printer to a thread once that printer's pool entry is free, then sleeps the full
        /// interval. A pass therefore overlaps with threads still working from it.
        /// </summary>
        public override void Execute()
        {
            Commons.SettingsMFPM.Settings_MFPM settings = Commons.SettingsMFPM.Settings_MFPM.Instance;
            Commons.Core.TraceControl.Trace rootTrace = Commons.Core.TraceControl.TraceManager.GetInstance(settings.TraceFolder, "Root-Collect_KSF");
            rootTrace.Write("Aguardando 2 segundos");
            // Short pause before the first pass, so collection does not begin the instant the
            // service starts.
            this.WaitSeconds(2);
            // Converts the configured minutes to whole seconds for WaitSeconds. For example, 5
            // minutes gives 300 seconds. The int cast drops any fraction of a second, and the
            // value is read once, so changing the setting takes effect only on the next Execute
            // call.
            int waitTimeToCollectSeconds = (int)TimeSpan.FromMinutes(settings.TimeCollectPrinterInfo).TotalSeconds;
            while (this.Running)
            {
                rootTrace.Write("Iniciando...");
                PrintersControl.PrintersManager manager = PrintersControl.PrintersManager.Instance;
                // The list is loaded again at the start of every pass, so each pass walks the
                // printers as they stand at that moment rather than a list cached from startup.
                manager.Load(true);
                foreach (PrintersControl.Printers.Printer printer in manager.PrintersList)
                {
                    try
                    {
                        // Checked before blocking on the pool so a stop request ends the pass
                        // without waiting on another printer.
                        if (!this.Running) break;
                        Thread.Sleep(10);
                        rootTrace.Write("Impressora " + printer.IpAddress + " aguardando");
                        // Takes this IP's pool entry. ProcessClass.Process releases the same key
                        // once the thread's work ends, so these two calls must stay paired by IP
                        // for the next pass to reach this printer.
                        Pools.Instance.Collect_SF.WaitOne(printer.IpAddress);
                        // Checked again because the wait above can take as long as a previous
                        // thread for this IP is still collecting.
                        if (!this.Running) break;
                        rootTrace.Write("Impressora " + printer.IpAddress + " iniciada");
                        // One ProcessClass and one thread per printer per pass. The thread name
                        // carries the IP so traces and debuggers can tell threads apart.
                        ProcessClass tmp = new ProcessClass(rootTrace, printer);
                        Thread thread = new Thread(tmp.Process);
                        thread.Name = "Collect_KSF - " + printer.IpAddress;
                        thread.Start();
                    }
                    catch (Exception e)
                    {
                        // A failure for one printer is logged to the root trace and the loop moves
                        // on to the next printer.
                        rootTrace.Write("Erro: " + e.ToString());
                    }
                }
                rootTrace.Write("Aguardando " + settings.TimeCollectPrinterInfo + " minutos");
                // The interval counts from the end of dispatch, not from the end of the printer
                // threads.
                WaitSeconds(waitTimeToCollectSeconds);
            }
        }

        /// <summary>
        /// Carries one printer and the root trace into its own thread. Process is the thread entry;
        /// it runs StartCollect and then frees the printer's pool entry.
        /// </summary>
        private class ProcessClass
        {
            private PrintersControl.Printers.Printer _printer = null;
            private Business.Find _find = null;
            private EVDEFEN.Commons.Core.TraceControl.Trace _rootTrace = null;

            /// <summary>
            /// Static, so one lock serialises the flag-setting and file-writing step across every
            /// printer thread, not just within one instance.
            /// </summary>
            private static object lock_StartCollect = new object();

            /// <summary>
            /// Keeps the printer and the shared root trace for use on the worker thread; nothing is
            /// contacted until Process runs.
            /// </summary>
            public ProcessClass(EVDEFEN.Commons.Core.TraceControl.Trace rootTrace, PrintersControl.Printers.Printer printer)
            {
                try
                {
                    this._find = new Business.Find();
                    this._printer = printer;
                    this._rootTrace = rootTrace;
                }
                catch (Exception e)
                {
                }
            }

            /// <summary>
            /// Thread entry. Any exception from StartCollect, including ones not caught inside it
            /// such as from the Toshiba status calls, is logged to the per-printer trace rather
            /// than ending the thread abruptly.
            /// </summary>
            public void Process()
            {
                Commons.SettingsMFPM.Settings_MFPM settings = Commons.SettingsMFPM.Settings_MFPM.Instance;
                Commons.Core.TraceControl.Trace trace = Commons.Core.TraceControl.TraceManager.GetInstance(settings.TraceFolder, "CollectStatuesAndToners - " + this._printer.IpAddress);
                trace.Write("Início");

                try
                {
                    this.StartCollect();
                }
                catch (Exception e)
                {
                    trace.Write("Erro: " + e.ToString());
                }

                // Runs after StartCollect whether it returned early, finished or threw, so the
                // pool entry taken in Execute is given back and the next pass can collect this
                // printer again.
                try
                {
                    this._rootTrace.Write("Impressora " + this._printer.IpAddress + " concluída");
                    Thread.Sleep(10);
                    Pools.Instance.Collect_SF.Release(this._printer.IpAddress);
                }
                catch (Exception e)
                {
                }
            }

            /// <summary>
            /// Runs one collection for this printer in a fixed order. It pings, reads the device,
            /// checks the serial, then refreshes manufacturer-specific toner and unit data. After
            /// that it refreshes toner levels and counters again for every device. Only then, under
            /// the lock, does it set the empty-toner flags and write the KSF file.
            /// </summary>
            private void StartCollect()
            {
                string fileName = string.Empty;
                Commons.SettingsMFPM.Settings_MFPM settings = Commons.SettingsMFPM.Settings_MFPM.Instance;
                Commons.Core.TraceControl.Trace trace = Commons.Core.TraceControl.TraceManager.GetInstance(settings.TraceFolder, "CollectStatuesAndToners - " + this._printer.IpAddress);

                trace.Write("Início");
                trace.Write("[Verificar se comunica com a impressora]");
                // If the printer does not answer the ping, the method returns at once and no KSF
                // is written for this pass; the pool entry is still released by Process.
                if (!Commons.Core.Core.Instance.Network.DoPing(this._printer.IpAddress))
                {
                    try
                    {
                        trace.Write("Não pingou " + this._printer.IpAddress + "...");
                        this._rootTrace.Write("Impressora " + this._printer.IpAddress + " concluída");
                        return;
                    }
                    catch (Exception e)
                    {
                        trace.Write("Erro no teste de ping");
                    }
                }
                else
                {
                    trace.Write("Está comunicando com a impressora....");
                }

                trace.Write("[Verificar o número de série]");
                // Rules handed to GetDevice for this collection; only CollectDeviceToKSF is set
                // here.
                PrintersControl.SNMPControl.Device.DeviceCollectRules deviceCollectRules = new PrintersControl.SNMPControl.Device.DeviceCollectRules
                {
                   CollectDeviceToKSF = true,
                };
                PrintersControl.SNMPControl.Device device = null;
                try
                {
                    // A failure here is logged and leaves device null, which the next check turns
                    // into a pass with no file written.
                    device = PrintersControl.SNMPControl.Device.GetDevice(this._printer.IpAddress, this._printer.Community, deviceCollectRules, trace);
                }
                catch (Exception e)
                {
                    trace.Write("Erro ao obter uma instância com modelo da impressora...");
                    trace.Write(e.Message);
                    trace.Write(e.StackTrace);
                }

                // With no device, nothing else runs and no KSF file is produced for this printer
                // in this pass.
                if (device == null)
                {
                    trace.Write("[DEVICE]: NULL");
                }
                else
                {
                    trace.Write("Verifica se o coletor está obtendo dados da impressora correta");
                    try
                    {
                        // Reading SerialNumber is wrapped separately so a failure there is only
                        // logged and the comparison below still runs.
                        trace.Write("[SerialNumber]: " + device.SerialNumber);
                    }
                    catch (Exception e)
                    {
                        trace.Write("Erro ao obter o nº de série...");
                        trace.Write(e.Message);
                        trace.Write(e.StackTrace);
                    }

                    trace.Write("this._printer.SerialNumber: " + this._printer.SerialNumber);
                    try
                    {
                        // Stops the pass when the serial read from the device differs from the
                        // stored one, unless the printer is flagged SerialEqualsMac. For example,
                        // stored serial "A1" and device serial "B2" end here with no file written,
                        // while the same mismatch with SerialEqualsMac set carries on.
                        if (device.SerialNumber != this._printer.SerialNumber && !this._printer.SerialEqualsMac)
                        {
                            trace.Write("Os endereços do IP são iguais, não é possível obter dados de contadores");
                            return;
                        }

                        // Logs the counters held before GetCountersList runs further down. A null
                        // list or device error here is caught below and only logged.
                        trace.Write("device.CountersList.Count: " + device.CountersList.Count.ToString());
                        if (device.CountersList.Count > 0)
                        {
                            trace.Write("Possui dados de contadores");
                        }
                    }
                    catch (Exception e)
                    {
                        trace.Write("erro??");
                        trace.Write(e.Message);
                        trace.Write(e.StackTrace);
                    }

                    // Toshiba devices read unit status and the generic toner levels first. The
                    // model-specific GetTonerLevels is called only when a needed level is still
                    // missing. Other makes take the else branch, which always calls
                    // GetTonerLevels.
                    if (device.Manufacturer == Commons.Core.EnumsControl.Enum_Manufacturers.Toshiba)
                    {
                        trace.Write("entrou no IF 247");
                        device.GetGenericUnitsStatus();

                        trace.Write("Iniciando Get Units...");
                        Thread.Sleep(1);
                        // -1 marks a unit value the generic call did not fill, so only the missing
                        // drum, fuser or laser values are queried individually.
                        if (device.DrumUnit == -1) device.GetDrumUnit();
                        Thread.Sleep(1);
                        if (device.FuserUnit == -1) device.GetFuserUnit();
                        Thread.Sleep(1);
                        if (device.LaserUnit == -1) device.GetLaserUnit();
                        device.GetGenericTonerLevels();

                        // True when black is missing, or when the printer is color and any of
                        // cyan, magenta or yellow is missing. A mono device with black at 40 and
                        // cyan at -1 gives false, because IsColor is false.
                        if (device.Toner.LevelTonerBlack == -1 || (device.IsColor && (device.Toner.LevelTonerCyan == -1 || device.Toner.LevelTonerMagenta == -1 || device.Toner.LevelTonerYellow == -1)))
                        {
                            trace.Write("Enum_Manufacturers.Toshiba");
                            // Spaces are removed and the text upper-cased before the match. For
                            // example, "e-STUDIO 3500c" becomes "E-STUDIO3500C", which contains
                            // "STUDIO3500".
                            if (device.Model.Replace(" ", "").ToUpper().Contains("STUDIO3500"))
                            {
                                try
                                {
                                    trace.Write("Modelo: " + device.Model);
                                    trace.Write("Iniciando GetTonerLevels()");
                                    device.GetTonerLevels();
                                }
                                catch (Exception e)
                                {
                                    trace.Write("Erro na toshiba");
                                }
                            }
                            else
                            {
                                trace.Write("Modelo: " + device.Model);
                                // All status matches in this class lowercase both the status and
                                // the phrase, so "BLACK TONER EMPTY" and "Black Toner Empty" are
                                // treated the same.
                                if (device.Status.ToLower().Contains("Magenta Toner Empty".ToLower()) || device.Status.ToLower().Contains("Cyan Toner Empty".ToLower()) || device.Status.ToLower().Contains("Yellow Toner Empty".ToLower()) || device.Status.ToLower().Contains("Black Toner Empty".ToLower()) || device.Status.ToLower().Contains("Acabou o toner.".ToLower()))
                                {

                                    try
                                    {
                                        if (device.Manufacturer == Enum_Manufacturers.Brother)
                                        {
                                            try
                                            {
                                                string emptyTonerText = device.GetBrothertonerEmpty();
                                                string emptyTonerColours = emptyTonerText.Replace("Substitua o Cartucho de Toner", "");
                                                string[] emptyTonerParts = emptyTonerColours.Split('&');
                                                foreach (var item in emptyTonerParts)
                                                {
                                                    var itens = item.Trim();
                                                    if (itens.Contains("Preto") || itens.Contains("Black")) IsTonerBlackEmpty = true;
                                                    if (itens.Contains("Ci") || itens.Contains("Ciano") || itens.Contains("Cy") || itens.Contains("Cyano")) IsTonerCyanEmpty = true;
                                                    if (itens.Contains("Magenta")) IsTonerMagentaEmpty = true;
                                                    if (itens.Contains("Amarelo") || itens.Contains("Yellow")) IsTonerYellowEmpty = true;

                                                }

                                            }
                                            catch (Exception e)
                                            {
                                            }
                                        }
                                        if (device.Status.ToLower().Contains("Magenta Toner Empty".ToLower()))
                                        {
                                            IsTonerMagentaEmpty = true;
                                        }
                                        else
                                            IsTonerMagentaEmpty = false;
                                        if (device.Status.ToLower().Contains("Cyan Toner Empty".ToLower()))
                                        {
                                            IsTonerCyanEmpty = true;
                                        }
                                        else
                                            IsTonerCyanEmpty = false;
                                        if (device.Status.ToLower().Contains("Yellow Toner Empty".ToLower()))
                                        {
                                            IsTonerYellowEmpty = true;
                                        }
                                        else
                                            IsTonerYellowEmpty = false;
                                        if (device.Status.ToLower().Contains("Black Toner Empty".ToLower()))
                                        {
                                            IsTonerBlackEmpty = true;
                                        }
                                        else
                                            IsTonerBlackEmpty = false;
                                        // Generic empty-toner phrases that name no colour are
                                        // counted against black only.
                                        if (device.Status.ToLower().Contains("Acabou o toner.".ToLower())|| device.Status.ToLower().Contains("Toner empty".ToLower()))
                                        {
                                                
                                                IsTonerBlackEmpty = true;
                                                     
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                    }
                                }

                                else
                                {
                                    try
                                    {
                                           if (device.Manufacturer == Enum_Manufacturers.Brother)
                                        {
                                            try
                                            {
                                               
                                                string emptyTonerText = device.GetBrothertonerEmpty();  
                                                string emptyTonerColours = emptyTonerText.Replace("Substitua o Cartucho de Toner", "");
                                                string[] emptyTonerParts = emptyTonerColours.Split('&');
                                                foreach (var item in emptyTonerParts)
                                                {
                                                    var itens = item.Trim();
                                                    if (itens.Contains("Preto")|| itens.Contains("Black")) IsTonerBlackEmpty = true;
                                                    if (itens.Contains("Ci") || itens.Contains("Ciano") || itens.Contains("Cy") || itens.Contains("Cyano")) IsTonerCyanEmpty = true;
                                                    if (itens.Contains("Magenta")) IsTonerMagentaEmpty = true;
                                                    if (itens.Contains("Amarelo") || itens.Contains("Yellow")) IsTonerYellowEmpty = true;

                                                }
                                                 
                                            }
                                            catch (Exception e)
                                            {
                                            }
                                        }
                                        if (device.Status.ToLower().Contains("Magenta Toner Empty".ToLower()))
                                        {
                                            IsTonerMagentaEmpty = true;
                                        }
                                        else
                                            IsTonerMagentaEmpty = false;
                                        if (device.Status.ToLower().Contains("Cyan Toner Empty".ToLower()))
                                        {
                                            IsTonerCyanEmpty = true;
                                        }
                                        else
                                            IsTonerCyanEmpty = false;
                                        if (device.Status.ToLower().Contains("Yellow Toner Empty".ToLower()))
                                        {
                                            IsTonerYellowEmpty = true;
                                        }
                                        else
                                            IsTonerYellowEmpty = false;
                                        if (device.Status.ToLower().Contains("Black Toner Empty".ToLower()))
                                        {
                                            IsTonerBlackEmpty = true;
                                        }
                                        else
                                        {
                                            IsTonerBlackEmpty = false;
                                        }
                                        if (device.Status.ToLower().Contains("Acabou o toner.".ToLower()) || device.Status.ToLower().Contains("Toner empty".ToLower()))
                                        {

                                                IsTonerBlackEmpty = true;

                                        }
                                    }
                                    catch (Exception e)
                                    {
                                    }

                                }
                            }


                        }
                    }
          

                    else
                    {
                        // Non-Toshiba path. Generic levels come first, then the model-specific
                        // GetTonerLevels. Its returned TonerLevels is used only in the trace line;
                        // the comparisons read device.Toner.
                        trace.Write("não entrou no IF 500");
                        try
                        {
                            device.GetGenericTonerLevels();
                            PrintersControl.SNMPControl.TonerLevels tonerLevels = device.GetTonerLevels();
                            trace.Write("Iniciando GetTonerLevels() " + device.Toner.LevelTonerBlack.ToString() + "   " + tonerLevels.LevelTonerBlack.ToString() + "  " + device.Manufacturer.ToString());
                            Thread.Sleep(1);
                            // Retries the specific read only when a required level is still -1,
                            // using the same black-or-color rule as the Toshiba branch.
                            if (device.Toner.LevelTonerBlack == -1 || (device.IsColor && (device.Toner.LevelTonerCyan == -1 || device.Toner.LevelTonerMagenta == -1 || device.Toner.LevelTonerYellow == -1)))
                            {
                                device.GetTonerLevels();
                            }
                            // In the same try as the toner calls, so a toner failure also skips
                            // GetGenericUnitsStatus for this pass. The units block below still
                            // runs.
                            device.GetGenericUnitsStatus();
                        }
                        catch (Exception exception)
                        {
                            trace.Write("Erro ao obter o GetGenericUnitsStatus");
                            trace.Write(exception.Message);
                            trace.Write(exception.ToString());
                            
                        }
                        // Unit reads get their own try so a failure here does not stop the toner
                        // refresh and counter collection that follow.
                        try
                        {
                            trace.Write("Iniciando Get Units...");
                            Thread.Sleep(1);
                            if (device.DrumUnit == -1) device.GetDrumUnit();
                            Thread.Sleep(1);
                            if (device.FuserUnit == -1) device.GetFuserUnit();
                            Thread.Sleep(1);
                            if (device.LaserUnit == -1) device.GetLaserUnit();
                        }
                        catch (Exception exception)
                        {
                        }
                    }
                    try
                    {
                        // Toner levels are read once more for every manufacturer before the file
                        // is built. On failure the levels already stored on the device are used as
                        // they are.
                        device.GetTonerLevels();
                    }
                    catch (Exception e)
                    {
                        trace.Write("Erro ao obter o nível de toner");
                        trace.Write(e.Message);
                        trace.Write(e.ToString());
                    }
                    try
                    {
                        // Refreshes the counters DoCreateKSF searches for the total page counter;
                        // on failure the list already on the device is used.
                        device.GetCountersList();
                    }
                    catch (Exception e)
                    {
                        trace.Write("Erro ao obter os dados de contadores: ");
                        trace.Write(e.Message);
                        trace.Write(e.ToString());
                    }
                    lock (lock_StartCollect)
                    {
                    try
                    {
                        // GetStatusToner must run right before DoCreateKSF, because the flags it
                        // sets are static and shared by every printer's thread; both run under
                        // lock_StartCollect.
                        GetStatusToner(trace, device);
                    }
                    catch
                    {
                        trace.Write("Não foi possível identificar se o toner está vazio");
                    }
                    // Runs even when GetStatusToner threw. The flags then hold whatever
                    // GetStatusToner reached: at least the false values it sets first.
                    DoCreateKSF(ref fileName, trace, device);
                    }



                }
            }

            /// <summary>
            /// Builds a KSF for a printer that cannot be reached over the network. It uses the same
            /// registry identity values as DoCreateKSF, a fixed Information alert, the current
            /// static empty-toner flags and all toner levels set to 0. It returns the temp file
            /// name.
            /// </summary>
            private string DoKsfNetworkless(EVDEFEN.Commons.Core.TraceControl.Trace trace, File_KSF ksf)
            {
                string fileName;
              
            // If the subkey is missing, OpenSubKey yields null and every GetValue below throws.
            // Each field then falls back to "Unknow" with a trace line rather than failing the
            // whole file.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
            key = key.OpenSubKey("SOFTWARE\\\\EVDEFEN\\\\MFPM");

                  try
                  {
                      // A missing value returns null from GetValue, so ToString throws and the
                      // catch stores "Unknow"; each registry field below follows this same pattern
                      // independently.
                      object t =
                          key.GetValue("PcName");
                      string idt = t.ToString();
                      ksf.identificacao = idt;
                  }
                          catch (Exception)
                  {
                      ksf.identificacao = "Unknow";
                      trace.Write("Erro na identificação");
                  }
                 

            
                  try
                  {
                      object t =
                          key.GetValue("Place");
                      string unit = t.ToString();
                      ksf.place = unit;
                  }
                     catch (Exception)
                  {
                      ksf.place = "Unknow";
                      trace.Write("Erro na unidade");
                  }

 

             
                  try
                  {
                      object t =
                          key.GetValue("Client");
                      ksf.dataBase = t.ToString();
                  }
                    catch (Exception)
                 {
                     ksf.dataBase = "Unknow";
                     trace.Write("Erro no dataBase");
                 }
                 

                
                  try
                  {
                      object t =
                          key.GetValue("ClientIP");
                      ksf.clientIp = t.ToString();
                  }
                        catch (Exception)
                 {
                     ksf.clientIp = "Unknow";
                     trace.Write("Erro na IP do cliente");
                 }


            
                  try
                  {
                      object t =
                          key.GetValue("Version");
                      string vers = t.ToString();
                      ksf.colectorVersion = vers;
                  }
                    catch (Exception)
                 {
                     ksf.colectorVersion = "Unknow";
                     trace.Write("Erro na versão do coletor");
                 }

               
                  try
                  {
                      // A null or empty firmware string on the stored printer is written as
                      // "Unknow".
                      if (this._printer.Firmware == null || this._printer.Firmware == "")
                      {
                          ksf.firmware = "Unknow";

                      }
                      else
                      {

                          ksf.firmware = this._printer.Firmware;
                      }
                  }
                    catch (Exception)
                 {
                     ksf.firmware = "Unknow";
                     trace.Write("Erro no firmware");
                 }


                ((File_Base)ksf).SerialNumber = this._printer.SerialNumber;

                // The serial written just above comes from the stored printer record, not from the
                // device. The alert level and text below are fixed to mark this as a
                // network-unavailability record.
                ksf.AlertLevel = Commons.Core.EnumsControl.Enum_AlertsLevels.Information;

                ksf.AlertDescription = "Indisponibilidade de Rede";

                ksf.ReadTime = DateTime.Now;

                ksf.IsTonerBlackEmpty = IsTonerBlackEmpty;
                ksf.IsTonerMagentaEmpty = IsTonerMagentaEmpty;
                ksf.IsTonerCyanEmpty = IsTonerCyanEmpty;
                ksf.IsTonerYellowEmpty = IsTonerYellowEmpty;

                // No device data exists in this case, so every toner level is sent as 0.
                ksf.LevelTonerBlack = 0;
                ksf.LevelTonerMagenta = 0;
                ksf.LevelTonerCyan = 0;
                ksf.LevelTonerYellow = 0;
                // AddTempFile returns the name of the file it stored, which is traced and returned
                // to the caller.
                fileName = Protocol.GetInstace(Commons.SettingsMFPM.Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(ksf, true);
                trace.Write("Escreveu: " + fileName);

                    return fileName;
            }
            /// <summary>
            /// Builds and stores the KSF for a reachable device. It fills registry identity fields,
            /// picks the serial source, and copies alert, toner, empty-flag, unit and counter data.
            /// fileName receives the stored temp file name. Any failure that escapes the inner
            /// tries is logged, and no file is written.
            /// </summary>
            private void DoCreateKSF(ref string fileName, EVDEFEN.Commons.Core.TraceControl.Trace trace, PrintersControl.SNMPControl.Device device)
            {
                try
                {
                    trace.Write("iniciando dados do KSF");

                    File_KSF ksf = new Commons.FilesProtocol.FilesStruct.File_KSF();

                    trace.Write("[DEVICE OBJ]: " + device);

                    // Starts as an empty Counter. If reading CountersList throws, the empty
                    // Counter is used, so page counts fall back to the Counter's defaults instead
                    // of failing the file.
                    PrintersControl.SNMPControl.Counter counter = new PrintersControl.SNMPControl.Counter();
                    try
                    {
                        // Takes the first TotalPageCounter entry. When none exists, Find returns
                        // null and a fresh Counter replaces it, so the count lines below never
                        // dereference null.
                        counter = device.CountersList.Find(c => c.Type == CounterType.TotalPageCounter);
                        if (counter == null)
                        {
                            trace.Write("Não existe dados de contadores");
                            counter = new PrintersControl.SNMPControl.Counter();
                        }
                    }
                    catch (Exception e)
                    {
                        trace.Write("Erro ao selecionar os contadores: ");
                        trace.Write(e.Message);
                        trace.Write(e.ToString());
                    }


                    try
                    {
                        trace.Write("[DEVICE]");
                        trace.Write("Device[SerialNumber]: " + device.SerialNumber);
                        trace.Write("Device[TotalPagesMono]: " + counter.Mono);
                        trace.Write("Device[TotalPagesColor]: " + counter.Color);
                        trace.Write("Device[TotalPages]: " + counter.Total);
                        trace.Write("[/DEVICE]");

                        // Same registry lookup and fallback rules as DoKsfNetworkless. A missing
                        // key or value gives "Unknow" for that field and a trace line, and the
                        // other fields are still read.
                        Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
                        key = key.OpenSubKey("SOFTWARE\\\\EVDEFEN\\\\MFPM");
                        string identificacao = "Desconhecido";

                        try
                        {
                            object t =
                                key.GetValue("PcName");
                            identificacao = t.ToString();

                        }
                        catch (Exception)
                        {
                            identificacao = "Unknow";
                            trace.Write("Erro na identificação");
                        }


                        string unid = "Desconhecido";
                        try
                        {
                            object t =
                                key.GetValue("Place");
                            unid = t.ToString();
                        }
                        catch (Exception)
                        {
                            unid = "Unknow";
                            trace.Write("Erro na unidade");
                        }


                        string database = "Desconhecido";

                        try
                        {
                            object t =
                                key.GetValue("Client");
                            database = t.ToString();
                        }
                        catch (Exception)
                        {
                            database = "Unknow";
                            trace.Write("Erro no dataBase");
                        }

                        string ip = "Desconhecido";

                        try
                        {
                            object t =
                                key.GetValue("ClientIP");
                            ip = t.ToString();
                        }
                        catch (Exception)
                        {
                            ip = "Unknow";
                            trace.Write("Erro na IP do cliente");
                        }


                        string versao = "Desconhecido";

                        try
                        {
                            object t =
                                key.GetValue("Version");
                            versao = t.ToString();
                        }
                        catch (Exception)
                        {
                            versao = "Unknow";
                            trace.Write("Erro na versão do coletor");
                        }


                        string firmware = "Desconhecido";

                        try
                        {
                            // A null or empty firmware string is stored as "Unknow".
                            if (this._printer.Firmware == null || this._printer.Firmware == "")
                            {
                                firmware = "Unknow";

                            }
                            else
                            {

                                firmware = this._printer.Firmware;
                            }
                        }
                        catch (Exception)
                        {
                            firmware = "Unknow";
                            trace.Write("Erro no firmware");
                        }

                        // Assigned only when the whole block above completes. An error in the
                        // trace lines before the registry reads leaves all six identity fields
                        // unset on the file.
                        ksf.identificacao = identificacao;
                        ksf.place = unid;
                        ksf.dataBase = database;
                        ksf.firmware = firmware;
                        ksf.clientIp = ip;
                        ksf.colectorVersion = versao;
                    }
                    catch (Exception e)
                    {
                        trace.Write("Erro ao consultar os dados do equipamento");
                        trace.Write(e.Message);
                        trace.Write(e.ToString());
                    }


                    // Printers flagged SerialEqualsMac are reported by MAC address. All others use
                    // the stored serial rather than the one read from the device, which the serial
                    // check in StartCollect has already matched.
                    if (this._printer.SerialEqualsMac) ((File_Base)ksf).SerialNumber = this._printer.MACAddress; else ((File_Base)ksf).SerialNumber = this._printer.SerialNumber;

                    // Alert level and description come straight from the device's own status, so
                    // the KSF text matches what the status checks in GetStatusToner examined.
                    ksf.AlertLevel = device.Nivel;

                    ksf.AlertDescription = device.Status;

                    ksf.ReadTime = DateTime.Now;

                    // Read while lock_StartCollect is still held, right after GetStatusToner set
                    // them for this same device.
                    ksf.IsTonerBlackEmpty = Collect_KSF.IsTonerBlackEmpty;
                    ksf.IsTonerMagentaEmpty = Collect_KSF.IsTonerMagentaEmpty;
                    ksf.IsTonerCyanEmpty = Collect_KSF.IsTonerCyanEmpty;
                    ksf.IsTonerYellowEmpty = Collect_KSF.IsTonerYellowEmpty;

                    try
                    {
                        // Levels are copied as the device holds them, including -1 when every read
                        // failed.
                        ksf.LevelTonerBlack = device.Toner.LevelTonerBlack;
                        ksf.LevelTonerMagenta = device.Toner.LevelTonerMagenta;
                        ksf.LevelTonerCyan = device.Toner.LevelTonerCyan;
                        ksf.LevelTonerYellow = device.Toner.LevelTonerYellow;
                    }
                    catch (Exception e)
                    {
                        trace.Write("Erro ao tentar obter dados de níveis de toner");
                        trace.Write(e.Message);
                        trace.Write(e.ToString());
                    }

                    // Mono count is the mono counter when it is positive or the printer is color;
                    // otherwise the total is used. A mono printer reporting Mono 0 and Total 1500
                    // sends 1500. A color printer reporting Mono 0 sends 0.
                    if (counter.Mono > 0 || this._printer.IsColor)
                    {
                        ksf.Toshiba_TotalPagesMono = counter.Mono;
                    }
                    else
                    {
                        ksf.Toshiba_TotalPagesMono = counter.Total;
                    }

                    ksf.Toshiba_TotalPagesColor = counter.Color;

                    // Maintenance, drum, fuser and laser values come from the device as read in
                    // StartCollect, -1 included when a unit read failed.
                    ksf.Maintenance = device.MPLife;

                    ksf.DrumUnit = device.DrumUnit;
                    ksf.FuserUnit = device.FuserUnit;
                    ksf.LaserUnit = device.LaserUnit;


                    trace.Write("[KSF]");
                    trace.Write("[ksf.Toshiba_TotalPagesMono]: " + ksf.Toshiba_TotalPagesMono);
                    trace.Write("[ksf.Toshiba_TotalPagesColor]: " + ksf.Toshiba_TotalPagesColor);
                    trace.Write("[/KSF]");

                    // Stores the KSF as a temp file on the client side of the configured server
                    // channel; the returned name goes back through the ref parameter.
                    fileName = Protocol.GetInstace(Commons.SettingsMFPM.Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(ksf, true);
                    trace.Write("Escreveu: " + fileName);
                }
                catch (Exception e)
                {
                    // Reached when building or storing the file throws outside the inner tries,
                    // for example if AddTempFile fails; the printer then has no file for this
                    // pass.
                    trace.Write("Erro ao escrever o arquivo KSF: " + e.ToString());
                    trace.Write(e.Message);
                    trace.Write(e.ToString());
                }
            }

            /// <summary>
            /// Sets the four static empty-toner flags from device.Status and, for Brother devices,
            /// from GetBrothertonerEmpty. If Status is null the first ToLower throws after the
            /// flags are reset, and the caller logs it.
            /// </summary>
            private void GetStatusToner(EVDEFEN.Commons.Core.TraceControl.Trace trace, PrintersControl.SNMPControl.Device device)
            {
                // Clears the values left by the previous printer's thread so this device starts
                // from all-not-empty.
                Collect_KSF.IsTonerMagentaEmpty = false;
                Collect_KSF.IsTonerYellowEmpty = false;
                Collect_KSF.IsTonerBlackEmpty = false;
                Collect_KSF.IsTonerCyanEmpty = false;
           
                trace.Write("device.Status descrição vinda da impressora " + device.Status);
                // Chooses the branch by whether the status names a colour as empty or carries the
                // generic "Acabou o toner." phrase.
                if (device.Status.ToLower().Contains("Magenta Toner Empty".ToLower())|| device.Status.ToLower().Contains("Cyan Toner Empty".ToLower())|| device.Status.ToLower().Contains("Yellow Toner Empty".ToLower())|| device.Status.ToLower().Contains("Black Toner Empty".ToLower()) || device.Status.ToLower().Contains("Acabou o toner.".ToLower()))
                {
                    
                    try
                    {
                        if (device.Manufacturer == Enum_Manufacturers.Brother)
                        {
                            try
                            {
                              
                                string emptyTonerText =device.GetBrothertonerEmpty();
                                // Removes the fixed leading phrase and splits the rest on '&'. For
                                // example, "Substitua o Cartucho de Toner Preto & Magenta" yields
                                // " Preto " and " Magenta", which set black and magenta.
                                string emptyTonerColours = emptyTonerText.Replace("Substitua o Cartucho de Toner", "");
                                string[] emptyTonerParts = emptyTonerColours.Split('&');
                                foreach (var item in emptyTonerParts)
                                {
                                    var itens = item.Trim();
                                    if (itens.Contains("Preto") || itens.Contains("Black")) IsTonerBlackEmpty = true;
                                    // These checks are case-sensitive. "Ci" already covers
                                    // "Ciano", and "Cy" covers "Cyan" and "Cyano", so any part
                                    // containing those letters marks cyan.
                                    if (itens.Contains("Ci") || itens.Contains("Ciano") || itens.Contains("Cy") || itens.Contains("Cyano")) IsTonerCyanEmpty = true;
                                    if (itens.Contains("Magenta")) IsTonerMagentaEmpty = true;
                                    if (itens.Contains("Amarelo") || itens.Contains("Yellow")) IsTonerYellowEmpty = true;

                                }
                            }
                            catch (Exception e)
                            {
                            }
                        }
                        // These status checks clear flags only for devices other than Brother, so
                        // they keep anything the Brother list set above for magenta, cyan, yellow and black.
                        if (device.Status.ToLower().Contains("Magenta Toner Empty".ToLower()))
                        {
                            Collect_KSF.IsTonerMagentaEmpty = true;
                        }
                        else if (device.Manufacturer != Enum_Manufacturers.Brother)
                            Collect_KSF.IsTonerMagentaEmpty = false;
                        if (device.Status.ToLower().Contains("Cyan Toner Empty".ToLower()))
                        {
                            Collect_KSF.IsTonerCyanEmpty = true;
                        }
                        else if (device.Manufacturer != Enum_Manufacturers.Brother)
                            Collect_KSF.IsTonerCyanEmpty = false;
                        if (device.Status.ToLower().Contains("Yellow Toner Empty".ToLower()))
                        {
                            Collect_KSF.IsTonerYellowEmpty = true;
                        }
                        else if (device.Manufacturer != Enum_Manufacturers.Brother)
                            Collect_KSF.IsTonerYellowEmpty = false;
                        if (device.Status.ToLower().Contains("Black Toner Empty".ToLower()))
                        {
                            Collect_KSF.IsTonerBlackEmpty = true;
                        }
                        else if (device.Manufacturer != Enum_Manufacturers.Brother)
                            IsTonerBlackEmpty = false;
                        // Applied last, so a generic empty phrase marks black even when no
                        // colour-specific phrase matched.
                        if (device.Status.ToLower().Contains("Acabou o toner.".ToLower())|| device.Status.ToLower().Contains("Toner empty".ToLower()))
                        {
                               
                                Collect_KSF.IsTonerBlackEmpty = true;
                                    
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
                else
                {
                    // Branch for a status with none of the gate phrases. A generic "Toner empty"
                    // can still appear here, for example a status of just "Toner Empty".
                    try
                    {
                        if (device.Manufacturer == Enum_Manufacturers.Brother)
                        {
                            // Brother devices check the generic phrases first and then the
                            // per-colour phrases. The colour list from GetBrothertonerEmpty runs
                            // after both, so it can only add flags, never clear them.
                            if (device.Status.ToLower().Contains("Acabou o toner.".ToLower()) || device.Status.ToLower().Contains("Toner empty".ToLower()))
                            {

                                IsTonerBlackEmpty = true;

                            }
                            if (device.Status.ToLower().Contains("Magenta Toner Empty".ToLower()))
                            {
                                Collect_KSF.IsTonerMagentaEmpty = true;
                            }
                            else
                                Collect_KSF.IsTonerMagentaEmpty = false;
                            if (device.Status.ToLower().Contains("Cyan Toner Empty".ToLower()))
                            {
                                Collect_KSF.IsTonerCyanEmpty = true;
                            }
                            else
                                Collect_KSF.IsTonerCyanEmpty = false;
                            if (device.Status.ToLower().Contains("Yellow Toner Empty".ToLower()))
                            {
                                Collect_KSF.IsTonerYellowEmpty = true;
                            }
                            else
                                Collect_KSF.IsTonerYellowEmpty = false;
                            // Unlike the first branch, this Brother read has no inner try, so a
                            // failure here is caught by the outer catch. The flags keep what was
                            // set before the failure.
                            string emptyTonerText = device.GetBrothertonerEmpty();
                            string emptyTonerColours = emptyTonerText.Replace("Substitua o Cartucho de Toner", "");
                            string[] emptyTonerParts = emptyTonerColours.Split('&');
                            foreach (var item in emptyTonerParts)
                            {
                                var itens = item.Trim();
                                if (itens.Contains("Preto") || itens.Contains("Black"))
                                {
                                    IsTonerBlackEmpty = true;
                                }
                                 

                                if (itens.Contains("Ci") || itens.Contains("Ciano") || itens.Contains("Cy") || itens.Contains("Cyano"))
                                {
                                    IsTonerCyanEmpty = true;
                                }

                                if (itens.Contains("Magenta"))
                                {
                                    IsTonerMagentaEmpty = true;
                                }
                                if (itens.Contains("Amarelo") || itens.Contains("Yellow"))
                                {
                                    IsTonerYellowEmpty = true;
                                }

                            }

                        }
                        else
                        {
                            // Devices other than Brother map these generic phrases onto black as
                            // the lines show; low and near-empty messages are counted as
                            // empty.
                            if (device.Status.ToLower().Contains("Toner low".ToLower())) IsTonerBlackEmpty = true;
                            if (device.Status.ToLower().Contains("Toner Empty".ToLower())) IsTonerBlackEmpty = true;
                            if (device.Status.ToLower().Contains("Toner is low".ToLower())) IsTonerBlackEmpty = true;
                            if (device.Status.ToLower().Contains("Toner near empty".ToLower())) IsTonerBlackEmpty = true;
                        }


                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }
    }
}
