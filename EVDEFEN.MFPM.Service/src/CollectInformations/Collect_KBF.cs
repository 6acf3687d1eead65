/*
 * Runs a background loop that, once an hour, reloads the printer list and starts one
 * job-collection thread per reachable printer. Each printer is pinged and read over SNMP, and its
 * serial number must match the stored one before a thread is started. Before starting the thread,
 * the loop waits on Pools.Instance.Collect_BF for that printer's IP; the worker thread releases
 * that IP when it finishes. The worker skips Samsung, Canon and Ricoh, pings again, and then
 * dispatches on the manufacturer. Toshiba and Brother get a new processor on every call. Kyocera,
 * Konica, HP, Xerox and Epson each use one static processor that all worker threads share, and it
 * is checked per IP with GetIsRunning.
 */
using EVDEFEN.Commons;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.PoolControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Billing.Brother;
using EVDEFEN.MFPM.Billing.Epson;
using EVDEFEN.MFPM.Billing.HP;
using EVDEFEN.MFPM.Billing.Konica;
using EVDEFEN.MFPM.Billing.Kyocera;
using EVDEFEN.MFPM.Billing.Ricoh;
using EVDEFEN.MFPM.Billing.Xerox;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using EVDEFEN.MFPM.Service.Business;
using Microsoft.Win32;
using System;
using System.ServiceProcess;
using System.Threading;

namespace EVDEFEN.MFPM.Service.CollectInformations
{
    /// <summary>
    /// Running is read here but not set, and it stops both the hourly loop and the starting of new
    /// printer threads.
    /// </summary>
    public class Collect_KBF : Collect_Base
    {
        /// <summary>
        /// These static processors are shared by every ProcessClass thread of every pass. Each
        /// stays null until the first printer of that maker is handled, and may later be replaced
        /// by an instance bound to a different printer.
        /// </summary>
        private static EVDEFEN.MFPM.Billing.HP.Process_CollectHPJobs hpJobs = null;
        private static EVDEFEN.MFPM.Billing.Konica.Process_CollectKonicaJobs konicaJobs = null;
        private static EVDEFEN.MFPM.Billing.Kyocera.Process_CollectKyoceraJobs kyoceraJobs = null;
        private static EVDEFEN.MFPM.Billing.Xerox.Process_CollectXeroxJobs xeroxJobs = null;
        private static EVDEFEN.MFPM.Billing.Epson.Process_CollectEpsonJobs epsonJobs = null;
        /// <summary>
        /// Only the Xerox branch takes this lock, so Xerox printer threads check and replace
        /// xeroxJobs one at a time.
        /// </summary>
        private static readonly object _lockXexox = new object();
        private static readonly object _lockKyocera = new object();

        /// <summary>
        /// Runs until Running is false or an exception escapes the per-printer handlers; starts
        /// worker threads without waiting for them to finish.
        /// </summary>
        public override void Execute()
        {
            EVDEFEN.Commons.SettingsMFPM.Settings_MFPM _settings = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance;
            // This root trace is handed to every ProcessClass, so all worker threads write into
            // the same trace.
            EVDEFEN.Commons.Core.TraceControl.Trace _trace = EVDEFEN.Commons.Core.TraceControl.TraceManager.GetInstance(_settings.TraceFolder, "Root-Collect_KBF");
            try
            {
                // One hour is 3,600,000 ms, which fits in an int, so the conversion cannot
                // overflow.
                int _intervalTime = Convert.ToInt32(TimeSpan.FromHours(1d).TotalMilliseconds);
                // Running is tested only at the top of each pass; a stop requested during the
                // hourly sleep is seen after the sleep ends.
                while (Running)
                {
                    _trace.Write("Iniciando...");
                    EVDEFEN.MFPM.PrintersControl.PrintersManager _printers = EVDEFEN.MFPM.PrintersControl.PrintersManager.Instance;
                    // The list is reloaded on every pass, so printers added or removed between
                    // passes are picked up on the next one.
                    _printers.Load(true);
                    _trace.Write("Varrendo as impressoras do coletor e inicializando seus processos se possuir bilhetagem...");
                    _trace.Write("Total de impressoras: " + _printers.PrintersList.Count.ToString());
                    _trace.Write("[IMPRESSORAS]");
                    foreach (EVDEFEN.MFPM.PrintersControl.Printers.Printer _printer in _printers.PrintersList)
                    {
                        _trace.Write("Impressora " + _printer.ModelName);
                        // These rules are used only for this presence check; the worker builds its
                        // own rules with CollectDeviceToKBF set to true.
                        var _collectRules = new PrintersControl.SNMPControl.Device.DeviceCollectRules
                        {
                            CollectDeviceToKMF = false
                        };

                        _trace.Write("Verificando se a impressora está online");
                        // Stays null when the ping fails or when GetDevice throws, and both cases
                        // lead to the "not found" branch below.
                        EVDEFEN.MFPM.PrintersControl.SNMPControl.Device _device = null;
                        try
                        {
                            // The ping gates the SNMP query, so an unreachable address is never
                            // queried.
                            if (EVDEFEN.Commons.Core.Core.Instance.Network.DoPing(_printer.IpAddress))
                            {
                                _device = EVDEFEN.MFPM.PrintersControl.SNMPControl.Device.GetDevice(_printer.IpAddress, _collectRules);
                            }
                        }
                        catch (Exception _ex)
                        {
                            _trace.Write("Não foi possível encontrar a impressora");
                            _trace.Write(_ex.Message);
                            _trace.Write(_ex.StackTrace);
                        }

                        if (_device == null)
                        {
                            _trace.Write("Impressora não encontrada");
                        }
                        else if (_device.GetSerialNumber() != _printer.SerialNumber)
                        {
                            _trace.Write("Impressora: " + _printer.SerialNumber + " não está logada na rede, porém outra impressora está utilizando o mesmo ip. Ignorando a bilhetagem");
                        }
                        else
                        {
                            _trace.Write("Encontrou a Impressora: " + _printer.ModelName);
                            try
                            {
                                // Leaving the foreach skips the remaining printers; the outer
                                // while then ends because Running is false.
                                if (!Running)
                                {
                                    _trace.Write("Parou bruscamente de coletar KBF");
                                    break;
                                }

                                System.Threading.Thread.Sleep(10);
                                _trace.Write("Impressora " + _printer.IpAddress + " aguardando");
                                // The matching Release for this IP is called at the end of
                                // ProcessClass.Process, on the worker thread. Until then this call
                                // can block, and printers later in the list wait as well.
                                Pools.Instance.Collect_BF.WaitOne(_printer.IpAddress);

                                // Running is checked again because the wait above can last long
                                // enough for a stop to be requested.
                                if (Running)
                                {
                                    _trace.Write("Impressora " + _printer.IpAddress + " iniciada");
                                    // Each printer gets its own ProcessClass and thread. The
                                    // thread is not joined, so the loop moves straight on to the
                                    // next printer.
                                    var _process = new ProcessClass(_trace, _printer);
                                    Thread _thread = new Thread(_process.Process);
                                    // The thread is set to single-threaded apartment before Start,
                                    // because the apartment state cannot be changed once the
                                    // thread is running.
                                    _thread.SetApartmentState(ApartmentState.STA);
                                    // The name carries the IP so that threads can be told apart
                                    // when debugging.
                                    _thread.Name = "Collect_KBF - " + _printer.IpAddress;
                                    _thread.Start();
                                }
                            }
                            catch (Exception _ex)
                            {
                                // A failure while waiting or starting the thread is logged, and
                                // the loop continues with the next printer.
                                _trace.Write("Erro: " + _ex.ToString());
                            }
                        }
                    }
                    _trace.Write("[/IMPRESSORAS]");
                    _trace.Write("[Hashtag] Aguardando " + _intervalTime.ToString() + " milesegundos...");
                    try
                    {
                        // Any exception from the sleep, such as a ThreadInterruptedException, is
                        // discarded, and the loop re-checks Running.
                        System.Threading.Thread.Sleep(_intervalTime);
                    }
                    catch (Exception)
                    {
                    }
                    _trace.Write("Reiniciando a coleta de bilhetagem...");
                }
            }
            catch (Exception _ex)
            {
                // Reached only by exceptions outside the per-printer handlers, for example from
                // Load; after this, Execute returns and no further passes run.
                _trace.Write("Erro: " + _ex.ToString());
            }
        }


        /// <summary>
        /// Classe responsável em coletar os dados das impressoras
        /// </summary>
        private class ProcessClass
        {
            #region Private's atributes

            /// <summary>
            /// Set once by the constructor and read by every step of this worker.
            /// </summary>
            private EVDEFEN.MFPM.PrintersControl.Printers.Printer _printer = null;
            /// <summary>
            /// The root trace shared with Execute and with all other workers.
            /// </summary>
            private EVDEFEN.Commons.Core.TraceControl.Trace _rootTrace;
            #endregion

            #region Singleton Methods

            /// <summary>
            /// Only stores the two references; no collection happens until Process runs on the
            /// worker thread.
            /// </summary>
            public ProcessClass(EVDEFEN.Commons.Core.TraceControl.Trace rootTrace, EVDEFEN.MFPM.PrintersControl.Printers.Printer printer)
            {
                try
                {
                    _printer = printer;
                    _rootTrace = rootTrace;
                }
                catch (Exception _ex)
                {
                }
            }

            #endregion

            #region Public's Methods

            /// <summary>
            /// Thread entry point. Errors from StartCollect are logged in the first try, so the
            /// second try, which releases the pool slot, runs whether or not collection succeeded.
            /// </summary>
            public void Process()
            {
                try
                {
                    _rootTrace.Write("[LINHA:161] Iniciando o a coleta de dados");
                    StartCollect();
                    _rootTrace.Write("LINHA:163] Finaliza a coleta de dados");
                }
                catch (Exception _ex)
                {
                    _rootTrace.Write("Erro: " + _ex.ToString());
                }

                try
                {
                    _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                    System.Threading.Thread.Sleep(10);
                    // Frees the slot that Execute waited on for this IP, which lets the next pass
                    // start a new worker for the same printer.
                    Pools.Instance.Collect_BF.Release(_printer.IpAddress);
                }
                catch (Exception _ex)
                {
                }
            }

            #endregion

            #region Private's Methods

            /// <summary>
            /// Selects the maker-specific collector for _printer; any exception from the dispatch
            /// is absorbed inside this method.
            /// </summary>
            private void StartCollect()
            {
                EVDEFEN.Commons.SettingsMFPM.Settings_MFPM _settings = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance;

                // This per-IP trace is passed only to the Kyocera processor. The trace opened
                // below differs only by " - " in its name and is used for the other branches.
                EVDEFEN.Commons.Core.TraceControl.Trace _tc = EVDEFEN.Commons.Core.TraceControl.TraceManager.GetInstance(_settings.TraceFolder, "Collect_KBF_" + _printer.IpAddress);

                // For Samsung and Canon, and for Ricoh just below, the method returns without
                // tracing or collecting anything.
                if((_printer.Manufacturer == Commons.Core.EnumsControl.Enum_Manufacturers.Samsung) || (_printer.Manufacturer == Commons.Core.EnumsControl.Enum_Manufacturers.Canon))
                {
                }
                else
                {

                    if (_printer.Manufacturer == Commons.Core.EnumsControl.Enum_Manufacturers.Ricoh)
                    {
                    }
                    else
                    {
                        EVDEFEN.Commons.Core.TraceControl.Trace _trace = EVDEFEN.Commons.Core.TraceControl.TraceManager.GetInstance(_settings.TraceFolder, "Collect_KBF - " + _printer.IpAddress);
                        _trace.Write("Início");

                        try
                        {
                            // Second reachability check, made on the worker thread. An early
                            // return here still leads to the Release in Process, and an exception
                            // from the ping is ignored so that collection goes ahead.
                            if (!EVDEFEN.Commons.Core.Core.Instance.Network.DoPing(_printer.IpAddress))
                            {
                                _trace.Write("Não respondeu ao ping, saindo...");
                                _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                                return;
                            }
                        }
                        catch (Exception _ex)
                        {

                        }

                        // Unlike the presence check in Execute, this device query uses the
                        // printer's Community and this printer's trace.
                        var _collectRules = new PrintersControl.SNMPControl.Device.DeviceCollectRules
                        {
                            CollectDeviceToKBF = true
                        };

                        EVDEFEN.MFPM.PrintersControl.SNMPControl.Device _device = EVDEFEN.MFPM.PrintersControl.SNMPControl.Device.GetDevice(_printer.IpAddress, _printer.Community, _collectRules, _trace);

                        // This outer catch discards every exception from the switch, including
                        // those rethrown by the HP and Epson branches, so Process never sees them.
                        try
                        {
                            _rootTrace.Write("Selecionando o fabricante.....");

                            // A maker that matches no case leaves the switch with nothing done.
                            switch (_printer.Manufacturer)
                            {
                                // Toshiba and Brother build a fresh processor for each call, and
                                // errors from it are silently ignored.
                                case Commons.Core.EnumsControl.Enum_Manufacturers.Toshiba:
                                    _trace.Write("Entrou na regra da TOSHIBA!!!");
                                    try
                                    {
                                        _trace.Write("Impressora " + _printer.IpAddress + " iniciada (Toshiba)");
                                        var _collectToshibaJobs = new MFPM.Service.Business.Process_CollectToshibaJobs(_trace, _printer);
                                        _collectToshibaJobs.Process();
                                    }
                                    catch (Exception _ex)
                                    {
                                    }
                                    break;
                                case Commons.Core.EnumsControl.Enum_Manufacturers.Brother:
                                    _trace.Write("Entrou na regra da Brother!!!");
                                    try
                                    {
                                        _trace.Write("Impressora " + _printer.IpAddress + " iniciada (Brother)");
                                        Billing_Brother _collectBrotherJobs = new Billing_Brother(_trace, _printer);
                                        _collectBrotherJobs.Process();
                                    }
                                    catch (Exception _ex)
                                    {
                                    }
                                    break;
                                // When kyoceraJobs is null, an instance for this printer is
                                // created but not started there. Starting happens only when
                                // GetIsRunning is false for this IP, and that path builds another
                                // new instance for this printer before calling Process.
                                case Commons.Core.EnumsControl.Enum_Manufacturers.Kyocera:
                                    _trace.Write("Entrou na regra da Kyocera!!!");
                                    try
                                    {
                                        if (Collect_KBF.kyoceraJobs == null)
                                        {
                                            _rootTrace.Write("Impressora " + _printer.IpAddress + " Process_CollectKyoceraJobs instanciando um novo processo....");
                                            Collect_KBF.kyoceraJobs = new EVDEFEN.MFPM.Billing.Kyocera.Process_CollectKyoceraJobs(_printer, _tc);
                                        }

                                        if (!Collect_KBF.kyoceraJobs.GetIsRunning(_printer.IpAddress))
                                        {
                                            _rootTrace.Write("Impressora " + _printer.IpAddress + " iniciando processo: Process_CollectKyoceraJobs ");
                                            Collect_KBF.kyoceraJobs = new EVDEFEN.MFPM.Billing.Kyocera.Process_CollectKyoceraJobs(_printer, _tc);
                                            Collect_KBF.kyoceraJobs.Process();
                                        }

                                        // The status is read after any restart, so it shows the
                                        // state of the shared instance as it is now.
                                        _rootTrace.Write("[Impressora " + _printer.IpAddress + "]: Processo Kyocera status: "+ Collect_KBF.kyoceraJobs.GetIsRunning(_printer.IpAddress).ToString());
                                        _rootTrace.Write("[Impressora " + _printer.IpAddress + "]: Saiu da verificação do processo da Kyocera");
                                    }
                                    catch (Exception _ex)
                                    {
                                        _trace.Write("[Impressora " + _printer.IpAddress + "]: Não foi possível iniciar a o processo de coleta da Kyocera");
                                        _trace.Write("[Impressora " + _printer.IpAddress + "]: Mais detalhes: " + _ex.Message);
                                    }
                                    break;
                                // Unlike the other shared processors, the Konica instance is never
                                // replaced once created. If it was built for printer A and printer
                                // B's thread finds GetIsRunning(B) false, Process is called again
                                // on the instance built for A.
                                case Commons.Core.EnumsControl.Enum_Manufacturers.Konica:
                                    _trace.Write("Entrou na regra da Konica!!!");
                                    try
                                    {
                                        _rootTrace.Write("Acessando a bilhetagem da Konica");
                                        if (Collect_KBF.konicaJobs == null)
                                        {
                                            _rootTrace.Write("Impressora " + _printer.IpAddress + " Process_CollectKonicaJobs instanciando um novo processo....");
                                            konicaJobs = new EVDEFEN.MFPM.Billing.Konica.Process_CollectKonicaJobs(_printer, _rootTrace);
                                            _rootTrace.Write("Tenta inicializar o processo de bilhetagem da Konica");
                                            Collect_KBF.konicaJobs.Process();
                                        }

                                        if (!Collect_KBF.konicaJobs.GetIsRunning(_printer.IpAddress))
                                        {
                                            _rootTrace.Write("Impressora " + _printer.IpAddress + " iniciando processo: Process_CollectKonicaJobs ");
                                            _rootTrace.Write("Tenta inicializar o processo de bilhetagem da Konica");
                                            Collect_KBF.konicaJobs.Process();
                                        }
                                        _rootTrace.Write("Processo Konica status: " + Collect_KBF.konicaJobs.GetIsRunning(_printer.IpAddress).ToString());
                                        _rootTrace.Write("Saiu da verificação do processo da Konica");
                                    }
                                    catch (Exception _ex)
                                    {
                                        _trace.Write("Não foi possível iniciar a o processo de coleta da Konica");
                                        _trace.Write("Mais detalhes: " + _ex.Message);
                                    }
                                    break;
                                // On first use the HP instance is created and started at once.
                                // After that, if GetIsRunning is false for this IP, the shared
                                // instance is replaced by one bound to this printer and started.
                                case Commons.Core.EnumsControl.Enum_Manufacturers.HP:
                                    _trace.Write("Entrou na regra da HP!!!");
                                    try
                                    {
                                        if (Collect_KBF.hpJobs == null)
                                        {
                                            _rootTrace.Write("Impressora " + _printer.IpAddress + " Process_CollectHPJobs instanciando um novo processo....");
                                            Collect_KBF.hpJobs = new EVDEFEN.MFPM.Billing.HP.Process_CollectHPJobs(_printer, _rootTrace);
                                            Collect_KBF.hpJobs.Process();
                                        }

                                        

                                        if (!Collect_KBF.hpJobs.GetIsRunning(_printer.IpAddress))
                                        {
                                            _rootTrace.Write("Impressora " + _printer.IpAddress + " iniciando processo: Process_CollectHPJobs ");
                                            Collect_KBF.hpJobs = new EVDEFEN.MFPM.Billing.HP.Process_CollectHPJobs(_printer, _rootTrace);
                                            Collect_KBF.hpJobs.Process();
                                        }
                                        _rootTrace.Write("Processo HP status: " + Collect_KBF.hpJobs.GetIsRunning(_printer.IpAddress).ToString());

                                        _rootTrace.Write("Saiu da verificação do processo da HP");
                                    }
                                    catch (Exception _ex)
                                    {
                                        _trace.Write("Não foi possível iniciar a o processo de coleta da HP");
                                        _trace.Write("Mais detalhes: " + _ex.Message);
                                        // The rethrow only reaches the enclosing catch in this
                                        // method, which discards it after the two trace lines
                                        // above.
                                        throw;
                                    }
                                    break;
                                // The whole create-check-replace sequence runs under the lock, so
                                // two Xerox threads cannot both replace xeroxJobs at the same
                                // time. There is no inner try: an exception leaves the lock
                                // through the lock statement and is then discarded by the outer
                                // catch.
                                case Commons.Core.EnumsControl.Enum_Manufacturers.Xerox:
                                    _trace.Write("Entrou na regra da Xerox!!!");
                                    lock (Collect_KBF._lockXexox)
                                    {
                                        if (Collect_KBF.xeroxJobs == null)
                                        {
                                            _rootTrace.Write("Impressora " + _printer.IpAddress + " Process_CollectXeroxJobs instanciando um novo processo....");
                                            Collect_KBF.xeroxJobs = new EVDEFEN.MFPM.Billing.Xerox.Process_CollectXeroxJobs(_printer, _rootTrace);
                                            Collect_KBF.xeroxJobs.Process();
                                        }

                                        if (!Collect_KBF.xeroxJobs.GetIsRunning(_printer.IpAddress))
                                        {
                                            _rootTrace.Write("Impressora " + _printer.IpAddress + " iniciando processo: Process_CollectXeroxJobs ");
                                            Collect_KBF.xeroxJobs = new EVDEFEN.MFPM.Billing.Xerox.Process_CollectXeroxJobs(_printer, _rootTrace);
                                            Collect_KBF.xeroxJobs.Process();
                                        }
                                        _rootTrace.Write("Processo Xerox status: " + Collect_KBF.xeroxJobs.GetIsRunning(_printer.IpAddress).ToString());
                                        _rootTrace.Write("Saiu da verificação do processo da Xerox");
                                    }
                                    break;
                                // Follows the same steps as HP: create and start on first use,
                                // then replace and start whenever GetIsRunning is false for this
                                // IP.
                                case Commons.Core.EnumsControl.Enum_Manufacturers.Epson:
                                    _trace.Write("Entrou na regra da Epson!!!");
                                    try
                                    {
                                        if (Collect_KBF.epsonJobs == null)
                                        {
                                            _rootTrace.Write("Impressora " + _printer.IpAddress + " Process_CollectEpsonJobs instanciando um novo processo....");
                                            Collect_KBF.epsonJobs = new EVDEFEN.MFPM.Billing.Epson.Process_CollectEpsonJobs(_printer, _rootTrace);
                                            Collect_KBF.epsonJobs.Process();
                                        }

                                        if (!Collect_KBF.epsonJobs.GetIsRunning(_printer.IpAddress))
                                        {
                                            _rootTrace.Write("Impressora " + _printer.IpAddress + " iniciando processo: Process_CollectEpsonJobs ");
                                            Collect_KBF.epsonJobs = new EVDEFEN.MFPM.Billing.Epson.Process_CollectEpsonJobs(_printer, _rootTrace);
                                            Collect_KBF.epsonJobs.Process();
                                        }
                                        _rootTrace.Write("Processo Epson status: " + Collect_KBF.epsonJobs.GetIsRunning(_printer.IpAddress).ToString());
                                        _rootTrace.Write("Saiu da verificação do processo da Epson");
                                    }
                                    catch (Exception _ex)
                                    {
                                        _trace.Write("Não foi possível iniciar a o processo de coleta da Epson");
                                        _trace.Write("Mais detalhes: " + _ex.Message);
                                        // As with HP, the rethrown exception ends up in the outer
                                        // catch and is discarded there.
                                        throw;
                                    }
                                    break;
                            }
                        }
                        catch (Exception _ex)
                        {

                        }
                    }
                }
            }
            #endregion
        }
    }
}
