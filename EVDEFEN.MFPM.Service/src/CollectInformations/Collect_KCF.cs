/*
 * Collects page counters from the configured printers and queues them as KCF files for the server.
 * Execute reloads the printer list on each pass and takes a per-IP slot from the Collect_CF pool
 * before it starts a worker thread for that printer. The worker, ProcessClass, runs StartCollect
 * and then releases the same slot. StartCollect pings the printer, reads its counters over SNMP,
 * checks that the serial number matches, adds identification values from the registry and hands
 * the filled File_KCF to the protocol's client side. WaitOne in Execute and Release in the worker
 * must stay paired per IP address.
 */
using EVDEFEN.Commons;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PoolControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using EVDEFEN.MFPM.Service.Business;
using Microsoft.Win32;
using System;
using System.Net.NetworkInformation;
using System.Threading;

namespace EVDEFEN.MFPM.Service.CollectInformations
{
    /// <summary>
    /// Reads page counters from every configured printer every TimeCollectCounters hours and queues
    /// one KCF file per printer for upload to the server.
    /// </summary>
    public class Collect_KCF : Collect_Base
    {
        public override void Execute()
        {
            EVDEFEN.Commons.SettingsMFPM.Settings_MFPM _settings = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance;
            // The same root trace object is handed to every worker thread, so per-printer start
            // and finish lines from all threads end up in this one trace.
            EVDEFEN.Commons.Core.TraceControl.Trace _trace = EVDEFEN.Commons.Core.TraceControl.TraceManager.GetInstance(_settings.TraceFolder, "Root-Collect_KCF");
            _trace.Write("Aguardando 1 minuto");
            // This outer catch only sees failures outside the per-pass try, such as the initial
            // wait or the interval calculation. Reaching it ends Execute, and counter collection
            // stops for the rest of the service's life.
            try
            {
                //Aguarda um minuto para iniciar
                WaitSeconds(60);
                //Converte a hora para segundos
                int _intervalTime = (int)TimeSpan.FromHours(_settings.TimeCollectCounters).TotalSeconds;
                // _intervalTime is computed once, before the loop, in seconds. For example,
                // TimeCollectCounters of 2 gives 7,200, and the (int) cast truncates any
                // fractional second.
                while (Running)
                {
                    _trace.Write("Iniciando...");
                    // Wraps the whole printer pass, so a failure in Load or in the enumeration is
                    // logged and the loop still reaches the wait below instead of leaving Execute.
                    try
                    {
                    EVDEFEN.MFPM.PrintersControl.PrintersManager _printers = EVDEFEN.MFPM.PrintersControl.PrintersManager.Instance;
                    // Reloading with true on every pass means printers added to or removed from
                    // the configuration are picked up on the next cycle.
                    _printers.Load(true);

                    foreach (EVDEFEN.MFPM.PrintersControl.Printers.Printer _printer in _printers.PrintersList)
                    {
                        try
                        {
                            // Leaving the loop here skips the remaining printers, but the interval
                            // wait below is still called before Running is checked again.
                            if (!Running)
                            {
                                break;
                            }

                            System.Threading.Thread.Sleep(10);
                            _trace.Write("Impressora " + _printer.IpAddress + " aguardando");
                            // Same per-IP exclusion as the billing loop, but through a separate
                            // pool, so counter collection and billing can run on the same printer
                            // at the same time.
                            Pools.Instance.Collect_CF.WaitOne(_printer.IpAddress);

                            // Running is checked again because WaitOne can block while an earlier
                            // worker for this IP is still running, and a stop request may have
                            // arrived in the meantime. No new worker is started once the service
                            // is stopping.
                            if (Running)
                            {
                                _trace.Write("Impressora " + _printer.IpAddress + " iniciada");
                                // The worker receives the root trace and the printer and owns
                                // releasing this IP's pool slot when it finishes.
                                var _process = new ProcessClass(_trace, _printer);
                                // Unlike the billing collector, no apartment state is set here, so
                                // the thread uses the default.
                                Thread _thread = new Thread(_process.Process);
                                _thread.Name = "Collect_KCF - " + _printer.IpAddress;
                                // Start returns at once, so the loop moves on while this printer
                                // is being read. Different printers are collected concurrently,
                                // while the pool allows only one worker per IP address.
                                _thread.Start();
                            }

                        }
                        catch (Exception _ex)
                        {
                            // A failure for one printer is logged, and the loop goes on with the
                            // next printer.
                            _trace.Write("Erro: " + _ex.ToString());
                        }
                    }
                    }
                    catch (Exception _ex)
                    {
                        _trace.Write("Erro: " + _ex.ToString());
                    }
                    _trace.Write("Aguardando " + _settings.TimeCollectCounters.ToString() + " horas");
                    // WaitSeconds is called with the value precomputed in seconds, not in hours or
                    // milliseconds.
                    WaitSeconds(_intervalTime);
                }
            }
            catch (Exception _ex)
            {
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
            /// Set once in the constructor and read by both Process and StartCollect. It supplies
            /// the IP address used for the pool key, the traces, the SNMP community and the serial
            /// check.
            /// </summary>
            private EVDEFEN.MFPM.PrintersControl.Printers.Printer _printer = null;
            private EVDEFEN.Commons.Core.TraceControl.Trace _rootTrace;

            private EVDEFEN.MFPM.Service.Business.Find _find;

            /// <summary>
            /// Never assigned or used.
            /// </summary>
            private static object lock_StartCollect;
            #endregion

            #region Singleton Methods

            /// <summary>
            /// Runs on the Execute thread before the worker starts, so the fields are already
            /// assigned when Process begins on the new thread.
            /// </summary>
            public ProcessClass(EVDEFEN.Commons.Core.TraceControl.Trace rootTrace, EVDEFEN.MFPM.PrintersControl.Printers.Printer printer)
            {
                try
                {
                    // If constructing Find throws, _printer and _rootTrace stay null. Process then
                    // fails when it writes to the trace, and the pool slot is not released.
                    _find = new Business.Find();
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
            /// The pool slot is always released after StartCollect, including when StartCollect
            /// returns early or throws.
            /// </summary>
            public void Process()
            {
                // Any exception from StartCollect is logged here rather than ending the thread, so
                // the release step below always runs.
                try
                {
                    StartCollect();
                }
                catch (Exception _ex)
                {
                    _rootTrace.Write("Erro: " + _ex.ToString());
                }
                try
                {
                    // When the ping fails, StartCollect has already written a "concluída" line, so
                    // a ping failure shows two completion lines in the root trace.
                    _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                    System.Threading.Thread.Sleep(10);
                    // Releasing the same IP key that Execute passed to WaitOne is what lets the
                    // next pass start this printer again. Without it, the next WaitOne for this
                    // address would keep waiting.
                    Pools.Instance.Collect_CF.Release(_printer.IpAddress);
                }
                catch (Exception _ex)
                {
                }
            }

            #endregion

            #region Private's Methods

            /// <summary>
            /// Produces at most one KCF per call. It returns early on a failed ping, writes nothing
            /// when the device is null or belongs to another printer, and otherwise builds and
            /// queues the file.
            /// </summary>
            private void StartCollect()
            {
                // Holds the path returned when the file is queued. It stays empty on every path
                // that queues nothing.
                string _strFile = string.Empty;
                EVDEFEN.Commons.SettingsMFPM.Settings_MFPM _settings = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance;
                // Each IP address gets its own trace, separate from the shared root trace, so the
                // detailed counter dump for one printer is kept together.
                EVDEFEN.Commons.Core.TraceControl.Trace _trace = EVDEFEN.Commons.Core.TraceControl.TraceManager.GetInstance(_settings.TraceFolder, "CollectCounters - " + _printer.IpAddress);

                _trace.Write("Início");

                try
                {
                    // An exception thrown by the ping is swallowed, and collection continues as if
                    // the printer had answered.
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

                // Only the KCF collection rules are requested here, not the billing ones.
                EVDEFEN.MFPM.PrintersControl.SNMPControl.Device.DeviceCollectRules _collectRules = new Device.DeviceCollectRules
                {
                    CollectDeviceToKCF = true
                };

                // This is called with the printer's configured SNMP community. A null result means
                // the device could not be read, and no file is produced for this pass.
                EVDEFEN.MFPM.PrintersControl.SNMPControl.Device _device = EVDEFEN.MFPM.PrintersControl.SNMPControl.Device.GetDevice(_printer.IpAddress, _printer.Community, _collectRules);

                if (_device == null)
                {
                    _trace.Write("[DEVICE]: NULL");
                }
                else
                {
                    // The serial number read from the device is compared with the configured one,
                    // so a different device answering on the same IP address does not get its
                    // counters filed under this printer.
                    _trace.Write("Verifica se o coletor está obtendo dados da impressora correta");
                    // A serial number mismatch is accepted when SerialEqualsMac is set on the
                    // printer, so those printers are identified some other way and still get a
                    // KCF.
                    if ((_device.SerialNumber != _printer.SerialNumber) && (!_printer.SerialEqualsMac))
                    {
                        _trace.Write("Impressora está fora da rede, não é possível gerar KCF");
                    }
                    else
                    {
                        // Any counter type the device does not report falls back to a new Counter,
                        // so the KCF still gets written with that counter's default values instead
                        // of failing.
                        _device.GetCountersList();
                        // Find returns the first counter of the given type, or null when the
                        // device reported none of that type. Each lookup below follows the same
                        // pattern.
                        EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter _color = _device.CountersList.Find(c => c.Type == CounterType.CounterColor);
                        if (_color == null)
                        {
                            _color = new Counter();
                        }

                        EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter _copyCounter = _device.CountersList.Find(c => c.Type == CounterType.CounterCopy);
                        if (_copyCounter == null)
                        {
                            _copyCounter = new Counter();
                        }

                        EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter _printCounter = _device.CountersList.Find(c => c.Type == CounterType.CounterPrint);
                        if (_printCounter == null)
                        {
                            _printCounter = new Counter();
                        }

                        EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter _scanCounter = _device.CountersList.Find(c => c.Type == CounterType.CounterScan);
                        if (_scanCounter == null)
                        {
                            _scanCounter = new Counter();
                        }

                        EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter _counterA3 = _device.CountersList.Find(c => c.Type == CounterType.CounterA3);
                        if (_counterA3 == null)
                        {
                            _counterA3 = new Counter();
                        }

                        EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter _counterA4 = _device.CountersList.Find(c => c.Type == CounterType.CounterA4);
                        if (_counterA4 == null)
                        {
                            _counterA4 = new Counter();
                        }

                        _trace.Write("[DEVICE]");
                        _trace.Write("[DEVICE - Instância]: " + _device.ToString());
                        _trace.Write("Device[IpAddress]: " + _printer.IpAddress);
                        _trace.Write("Device[SerialNumber]: " + _device.SerialNumber);
                        _trace.Write("[/DEVICE]");

                        try
                        {
                            // Fields that are not set below keep File_KCF's default values.
                            File_KCF _kcf = new File_KCF();
                            _trace.Write("Iniciando a criação do arquivo KCF");

                            // The key is opened for reading only, since OpenSubKey is called
                            // without the writable flag.
                            RegistryKey regKey = Registry.LocalMachine;
                            // In a verbatim string the doubled backslashes are kept literally as
                            // part of the key path. If OpenSubKey returns null, each GetValue
                            // below throws, and every field falls back to "Unknow".
                            regKey = regKey.OpenSubKey(@"SOFTWARE\\EVDEFEN\\MFPM");
                            try
                            {
                                // GetValue returns null when the value name is absent. ToString
                                // then throws, and the catch stores "Unknow" instead.
                                object _valueObjectPC = regKey.GetValue("PcName");
                                string _valuePC = _valueObjectPC.ToString();
                                _kcf.identificacao = _valuePC;
                            }
                            catch (Exception _ex)
                            {
                                _kcf.identificacao = "Unknow";
                            }

                            try
                            {
                                object _valueObjectClient = regKey.GetValue("Client");
                                string _valueClient = _valueObjectClient.ToString();
                                _kcf.dataBase = _valueClient;
                            }
                            catch (Exception _ex)
                            {
                                _kcf.dataBase = "Unknow";
                            }

                            try
                            {
                                object _valueObjectIP = regKey.GetValue("ClientIP");
                                string _valueIP = _valueObjectIP.ToString();
                                _kcf.clientIp = _valueIP;
                            }
                            catch (Exception _ex)
                            {
                                _kcf.clientIp = "Unknow";
                            }

                            try
                            {
                                object _valueObjectVersion = regKey.GetValue("Version");
                                string _valueVersion= _valueObjectVersion.ToString();
                                _kcf.colectorVersion = _valueVersion;
                            }
                            catch (Exception _ex)
                            {
                                _kcf.colectorVersion = "Unknow";
                            }

                            // Each group of counters is copied in its own try, so one failing
                            // counter only logs an error and the remaining fields are still
                            // filled.
                            try
                            {
                                // The serial number comes from the configured printer, not from
                                // the device, so a SerialEqualsMac printer is still filed under
                                // its configured serial. The CounterColor entry supplies the
                                // overall mono and color totals.
                                _kcf.SerialNumber = _printer.SerialNumber;
                                _kcf.TotalPagesMono = _color.Mono;
                                _kcf.TotalPagesColor = _color.Color;
                            }
                            catch (Exception _ex)
                            {
                                _trace.Write("Erro ao tentar colocar os dados no KCF");
                                _trace.Write(_ex.Message);
                                _trace.Write(_ex.StackTrace);
                            }

                            try
                            {
                                _kcf.TotalPagesPrintMono = _printCounter.Mono;
                                _kcf.TotalPagesPrintColor = _printCounter.Color;
                            }
                            catch (Exception _ex)
                            {
                                _trace.Write("Erro ao tentar colocar os dados no KCF");
                                _trace.Write(_ex.Message);
                                _trace.Write(_ex.StackTrace);
                            }

                            try
                            {
                                _kcf.TotalPagesCopyMono = _copyCounter.Mono;
                                _kcf.TotalPagesCopyColor = _copyCounter.Color;
                            }
                            catch (Exception _ex)
                            {
                                _trace.Write("Erro ao tentar colocar os dados no KCF");
                                _trace.Write(_ex.Message);
                                _trace.Write(_ex.StackTrace);
                            }

                            try
                            {
                                _kcf.TotalPagesScanMono = _scanCounter.Mono;
                                _kcf.TotalPagesScanColor = _scanCounter.Color;
                            }
                            catch (Exception _ex)
                            {
                                _trace.Write("Erro ao tentar colocar os dados no KCF");
                                _trace.Write(_ex.Message);
                                _trace.Write(_ex.StackTrace);
                            }

                            try
                            {
                                _kcf.TotalPagesMono_A3 = _counterA3.Mono;
                                _kcf.TotalPagesColor_A3 = _counterA3.Color;
                            }
                            catch (Exception _ex)
                            {
                                _trace.Write("Erro ao tentar colocar os dados no KCF");
                                _trace.Write(_ex.Message);
                                _trace.Write(_ex.StackTrace);
                            }

                            try
                            {
                                _kcf.TotalPagesMono_A4 = _counterA4.Mono;
                                _kcf.TotalPagesColor_A4 = _counterA4.Color;
                            }
                            catch (Exception _ex)
                            {
                                _trace.Write("Erro ao tentar colocar os dados no KCF");
                                _trace.Write(_ex.Message);
                                _trace.Write(_ex.StackTrace);
                            }

                            // The dump mirrors every counter field that was set, so a trace can be
                            // compared against the queued file.
                            _trace.Write("[DADOS DO KCF]");
                            _trace.Write("[kcf.SerialNumber]: " + _kcf.SerialNumber);
                            _trace.Write("[kcf.TotalPagesMono]: " + _kcf.TotalPagesMono);
                            _trace.Write("[kcf.TotalPagesColor]: " + _kcf.TotalPagesColor);
                            _trace.Write("[kcf.TotalPagesPrintMono]: " + _kcf.TotalPagesPrintMono);
                            _trace.Write("[kcf.TotalPagesPrintColor]: " + _kcf.TotalPagesPrintColor);
                            _trace.Write("[kcf.TotalPagesCopyMono]: " + _kcf.TotalPagesCopyMono);
                            _trace.Write("[kcf.TotalPagesCopyColor]: " + _kcf.TotalPagesCopyColor);
                            _trace.Write("[kcf.TotalPagesScanMono]: " + _kcf.TotalPagesScanMono);
                            _trace.Write("[kcf.TotalPagesScanColor]: " + _kcf.TotalPagesScanColor);
                            _trace.Write("[kcf.TotalPagesMono_A3]: " + _kcf.TotalPagesMono_A3);
                            _trace.Write("[kcf.TotalPagesColor_A3]: " + _kcf.TotalPagesColor_A3);
                            _trace.Write("[kcf.TotalPagesMono_A4]: " + _kcf.TotalPagesMono_A4);
                            _trace.Write("[kcf.TotalPagesColor_A4]: " + _kcf.TotalPagesColor_A4);
                            _trace.Write("[FIM DO DADOS DO KCF]");

                            // The read time is stamped just before the file is queued. Registry
                            // and counter values are already final at this point.
                            _kcf.ReadTime = System.DateTime.Now;
                            // Queues the KCF as a temporary file on the client side of the
                            // configured server channel. The returned path is only written to the
                            // trace.
                            _strFile = EVDEFEN.Commons.FilesProtocol.Protocol.GetInstace(EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(_kcf, true, null);

                            // Only the returned path is logged. Nothing is kept after this method
                            // returns.
                            _trace.Write("Escreveu: " + _strFile);
                        }
                        catch (Exception _ex)
                        {
                            // A failure to queue the file is logged only. Process still releases
                            // the pool slot, and the printer is read again on the next pass.
                            _trace.Write("Erro ao escrever o arquivo KCF: " + _ex.ToString());
                        }
                    }
                }
            }

            #endregion
        }
    }
}
