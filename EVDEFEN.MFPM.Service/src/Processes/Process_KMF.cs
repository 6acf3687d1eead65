/*
 * Walks every stored printer on a timer, refreshing its identity from the device and writing KMF
 * files through Find. Each pass reloads PrintersManager, skips printers that fail a ping, and
 * calls CheckAndUpdatePrinterValues, which adds a new printer and writes an Add-action file when
 * the device reports a new valid serial not yet stored. Only when that method returns true does
 * Execute write a Monitored-action file for the listed printer. After each pass and its wait,
 * ServiceManager is asked to restart the service named in the string literal.
 */
namespace EVDEFEN.MFPM.Service.Processes
{
    using EVDEFEN.Commons.Core.EnumsControl;
    using EVDEFEN.Commons.Core.ProcessControl.Processes;
    using EVDEFEN.Commons.Core.ServiceControl;
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.MFPM.Service.Business;
    using EVDEFEN.MFPM.PrintersControl;
    using EVDEFEN.MFPM.PrintersControl.Printers;
    using static EVDEFEN.MFPM.PrintersControl.SNMPControl.Device;
    using Device = EVDEFEN.MFPM.PrintersControl.SNMPControl.Device;
    using System;
    using System.Threading;
    using Core = EVDEFEN.Commons.Core.Core;

    public class Process_KMF : Process_Base
    {
        /// <summary>
        /// Created once at the start of Execute and used by CheckAndUpdatePrinterValues for
        /// Add-action files, so Execute must run before that method; Monitored-action files use a
        /// separate Find made per pass.
        /// </summary>
        private Find _find;

        public override void SetIntervalSeconds()
        {
            try
            {
                // 7200 seconds between passes; the first pass waits only 120 seconds.
                this.IntervalSeconds = (int)TimeSpan.FromHours(2).TotalSeconds;
            }
            catch (Exception)
            {
            }
        }

        public override void Execute()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Root-Process_KMF");

            _find = new Find();
            trace.Write("Aguardando 2 minutos");

            this.WaitSeconds(120);

            try
            {
                while (Running)
                {
                    trace.Write("Iniciando...");

                    Find finder = new Find();
                    // Força a coleta dos dados para envio do KMF
                    DeviceCollectRules rules = new DeviceCollectRules()
                    {
                        CollectDeviceToKMF = true
                    };

                    PrintersManager printers = PrintersManager.Instance;
                    // Com a atualização do serial, é preciso sempre carregar novamente
                    printers.Load(true);
                    try
                    {
                        // An exception while enumerating PrintersList ends the rest of this pass;
                        // the outer catch logs it and the wait and restart still follow.
                        foreach (Printer printer in printers.PrintersList)
                        {
                            Thread.Sleep(5);
                            // Checked before each printer, so a stop request ends the pass without
                            // touching the remaining printers.
                            if (!Running)
                            {
                                trace.Write("Saindo, solicitado stop do serviço...");
                                break;
                            }
                            try
                            {
                                // A printer that does not answer is skipped; if the ping itself
                                // throws, the empty catch lets the check below run anyway.
                                if (!Core.Instance.Network.DoPing(printer.IpAddress))
                                {
                                    trace.Write("Não respondeu ao ping, impressora " + printer.IpAddress);
                                    continue;
                                }
                            }
                            catch (Exception)
                            {
                            }
                            // Verifica se o serial da impressora mudou no equipamento físico
                            try
                            {
                                // False means the device reported a different serial that was
                                // added as a new printer, or a stop was requested; either way no
                                // Monitored-action file is written for this entry.
                                if (this.CheckAndUpdatePrinterValues(printer, printers, rules, trace))
                                {

                                    // Gera o KMF para a impressora
                                    trace.Write("Criando KMF para impressora: " + printer.IpAddress);
                                    string fileCreated = finder.CreateImportedPrinterFileToServer(printer, Enum_SendActions.Monitored, false);
                                    trace.Write("Arquivo: " + fileCreated);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        trace.Write("Erro (pode ser por ter usado a lista de impressora que foi modificada...): " + ex.ToString());
                    }

                    trace.Write("Aguardando 2 horas");
                    // The restart below follows this wait, so the first restart request comes
                    // about 120 + 7200 seconds after Execute starts.
                    this.WaitSeconds(this.IntervalSeconds);

                    // 15/08/2017: Reinicia a cada 2 horas para evitar que o serviço trave
                    try
                    {
                        trace.Write("Reiniciado serviços ");
                        ServiceManager sm = new ServiceManager();
                        sm.RestartService("KTIMFPManagerService");
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Compares the serial the device reports with the stored one and returns whether the
        /// caller should write a Monitored-action file for the stored printer. Returns true when
        /// serials match, when the device serial is empty, "unknown" or "-", when the new serial is
        /// already stored, and after any logged exception; returns false after adding a new printer
        /// or on a stop request.
        /// </summary>
        private bool CheckAndUpdatePrinterValues(Printer printer, PrintersManager printersManager, DeviceCollectRules rules, Trace trace)
        {
            trace.Write("Verificando impressora " + printer.IpAddress + " - " + printer.SerialNumber);

            try
            {
                Device device = Device.GetDevice(printer.IpAddress, printer.Community, rules, trace);
                // Verifica se o serial da impressora não coincide com o que está na impressora física, para fazer a atualização
                if (device.SerialNumber != printer.SerialNumber)
                {
                    if (!string.IsNullOrEmpty(device.SerialNumber))
                    {
                        // The device value is trimmed before comparing, so a reported " UNKNOWN "
                        // becomes "unknown" and " - " becomes "-", and either one leaves the
                        // stored printer unchanged.
                        if (device.SerialNumber.ToLower().Trim() != "Unknown".ToLower()
                            && device.SerialNumber.Trim() != "-")
                        {
                            trace.Write("Trabalhando o novo serial encontrado...");

                            rules = new DeviceCollectRules()
                            {
                                CollectDeviceToKMF = true
                            };
                            // Reads the device a second time with fresh rules carrying the same
                            // CollectDeviceToKMF flag, then builds the Printer subtype chosen by
                            // the reported manufacturer.
                            device = Device.GetDevice(printer.IpAddress, printer.Community, rules, trace);
                            Printer updated = Printer.GetPrinterObject(device.Manufacturer);
                            updated.Manufacturer = device.Manufacturer;
                            updated.ModelName = device.Model;
                            updated.IpAddress = device.IPAddress;
                            updated.SerialNumber = device.SerialNumber;
                            updated.Firmware = device.Firmware;
                            updated.IsColor = device.IsColor;
                            updated.MACAddress = device.MACAddress;

                            trace.Write("Novos valores:");
                            trace.Write("Manufacturer: " + updated.Manufacturer.ToString());
                            trace.Write("ModelName: " + updated.ModelName);
                            trace.Write("IpAddress: " + updated.IpAddress);
                            trace.Write("SerialNumber: " + updated.SerialNumber);
                            trace.Write("Firmware: " + updated.Firmware);
                            trace.Write("IsColor: " + updated.IsColor.ToString());
                            trace.Write("MACAddress: " + updated.MACAddress);

                            // Seguindo a nova regra, inclui a impressora com o novo serial encontrado
                            bool existSerial = PrintersManager.Instance.ExistPrinterBySerial(updated.SerialNumber);
                            trace.Write("Existe a impressora com o serial " + updated.SerialNumber + ": " + existSerial.ToString());

                            // A printer already stored under the new serial is left alone and
                            // control falls through to return true, so the caller still writes a
                            // Monitored-action file for the listed entry.
                            if (existSerial)
                            {
                                trace.Write("Impressora encontrada no sistema, nada a se fazer...");
                            }
                            else
                            {
                                // Stores the printer under the new serial and writes its
                                // Add-action file through the shared _find before returning false.
                                PrintersManager.Instance.AddPrinter(updated, true);

                                string filePath = _find.CreateImportedPrinterFileToServer(updated, Enum_SendActions.Add, true);
                                trace.Write("Escreveu KMF de adição: " + filePath);

                                trace.Write("Impressora processada...");
                                // Quando foi encontrada uma impressora diferente, forçaremos a mesma ser reprocessa
                                // Obs: Sai do método antes de retornar "true"
                                return false;
                            }
                            trace.Write("Impressora processada...");
                        }
                        else
                        {
                            trace.Write("device.SerialNumber Unknown, nada para ser feito...");
                        }
                    }
                    else
                    {
                        trace.Write("device.SerialNumber NullOrEmpty, nada para ser feito...");
                    }
                }

                // Checked after the device work, so a stop request seen here returns false and the
                // caller skips the Monitored-action file.
                if (!Running)
                {
                    trace.Write("Saindo, solicitado stop do serviço...");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Errors, including those from either device read, are logged and fall through to
                // return true.
                trace.Write("Erro: " + ex.ToString());
            }

            trace.Write("Concluído impressora " + printer.IpAddress + " - " + printer.SerialNumber);
            return true;
        }
    }
}
