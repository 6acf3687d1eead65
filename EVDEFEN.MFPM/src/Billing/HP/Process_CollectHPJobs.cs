/*
 * Runs a polling loop for one printer, tracked by its IP address in a per-instance running flag.
 * Each pass chooses a collector from the upper-cased model name and runs it for the listed models.
 * The pass then sleeps for an interval read from the settings in hours or minutes. Models outside
 * the switch are not collected, but the loop still waits and repeats.
 */
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVDEFEN.MFPM.Billing.HP
{
    public class Process_CollectHPJobs
    {
        private Printer _printer;

        public Trace _trace;
        /// <summary>
        /// Running flag keyed by printer IP; this instance only adds its own printer's IP, so it
        /// holds at most one entry.
        /// </summary>
        Dictionary<string, bool> modelsIsRunning = null;
        public Process_CollectHPJobs (Printer printer, Trace trace)
        {
            _printer = printer;
            _trace = trace;
            modelsIsRunning = new Dictionary<string, bool>();
        }

        /// <summary>
        /// An IP that was never registered reads as not running.
        /// </summary>
        public bool GetIsRunning(string ipPrinter)
        {
            if (modelsIsRunning.ContainsKey(ipPrinter))
            {
                return modelsIsRunning[ipPrinter];
            }
            return false;
        }

        private void SetIsRunning(string ipPrinter, bool isRun)
        {
            if (!modelsIsRunning.ContainsKey(ipPrinter))
            {
                modelsIsRunning.Add(ipPrinter, isRun);
            }
            else
            {
                modelsIsRunning[ipPrinter] = isRun;
            }
        }

        public void Process()
        {
            var settings = Settings_MFPM.Instance;
            _trace.Write("----------------------------------------------------------------------");
            _trace.Write("HP (" + _printer.IpAddress + ") - Iniciou o processo de bilhetagem por equipamento...");
            _trace.Write("[IMPRESSORAS STATUS]");
            // ToList copies the entries before they are written out; on the first call the
            // dictionary is empty and nothing is listed.
            foreach (var item in modelsIsRunning.ToList())
            {
                _trace.Write("IP: " + item.Key + " - Status: " + item.Value.ToString());

            }
            _trace.Write("[\\IMPRESSORAS STATUS]");
            _trace.Write("Selecionando o modelo da impressora...");
             _trace.Write("Modelo: " + _printer.ModelName.ToLower());
            _trace.Write("Lendo a improssroa: " + _printer.IpAddress + " - SerialNumber: " + _printer.SerialNumber);

            // Within this class the flag is only ever set to true, so the loop keeps polling for
            // as long as the calling thread runs.
            SetIsRunning(_printer.IpAddress, true);
            while (GetIsRunning(_printer.IpAddress))
            {
                _trace.Write("Procurando por novas bilhetagens....");
                int timeMilliseconds = 0;
                // An exception from StartCollect is not caught here, so it ends Process and the
                // loop.
                switch (_printer.ModelName.ToUpper())
                {
                    case "HP OFFICEJET PRO X476DW MFP":
                    case "OFFICEJET PRO X476DW":
                    case "OFFICEJET PRO X451DW":
                    case "PAGEWIDE PRO 477DW MFP":
                    case "pagewide pro 477dw mfp":
                    case "PAGEWIDE PRO 477DW":
                    case "HP OFFICEJET PRO 8610":
                        {
                            _trace.Write("Preparando para iniciar a coleta dos dados....");
                            _trace.Write("IP: " + _printer.IpAddress + " - SerialNumber: " + _printer.SerialNumber);
                            // A new collector is built on each pass, so its watermark is read
                            // again from the log file every time.
                            var billing = new Billing_HPProX476DW(_trace, _printer);
                            billing.StartCollect();
                        }
                        break;
                }

                // The unit must be exactly "Horas" or "Minutos"; any other value leaves
                // timeMilliseconds at 0, so Sleep(0) only yields and the next pass starts at once.
                // For example, 2 with "Minutos" gives 120000 ms.
                if (settings.TimeBillingEspecificHPSendDCType == "Horas")
                {
                    timeMilliseconds = (int)TimeSpan.FromHours(settings.TimeBillingEspecificHPSendDCInfo).TotalMilliseconds;
                }
                if (settings.TimeBillingEspecificHPSendDCType == "Minutos")
                {
                    timeMilliseconds = (int)TimeSpan.FromMinutes(settings.TimeBillingEspecificHPSendDCInfo).TotalMilliseconds;
                }
                _trace.Write($"Agurandando {timeMilliseconds} minutos... que representa um total de {settings.TimeBillingEspecificHPSendDCInfo} {settings.TimeBillingEspecificHPSendDCType}");
                System.Threading.Thread.Sleep(timeMilliseconds);
            }

            _trace.Write("Fim da coleta de dados da impressora HP - " + _printer.ModelName);
            _trace.Write("----------------------------------------------------------------------");
        }
    }
}
