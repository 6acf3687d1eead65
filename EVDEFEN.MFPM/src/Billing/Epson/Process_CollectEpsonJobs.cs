/*
 * Runs billing collection for one Epson printer. Process marks the printer's IP as running in a
 * dictionary owned by this instance and loops while that flag is set. For the five listed models
 * it runs Billing_EpsonWFC5799.StartCollect; other models only write a trace line. It then sleeps
 * for the configured interval and clears the flag, so each call makes one pass.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.Billing.Epson
{
    public class Process_CollectEpsonJobs
    {
        Printer _printer;
        public Trace _trace;
        /// <summary>
        /// Keyed by printer IP and private to this instance, so GetIsRunning reflects only what
        /// this object's Process has set.
        /// </summary>
        Dictionary<string, bool> modelsIsRunning = null;

        public Process_CollectEpsonJobs(Printer printer, Trace trace)
        {
            _printer = printer;
            _trace = trace;

            modelsIsRunning = new Dictionary<string, bool>();
        }

        /// <summary>
        /// An IP that was never set reports false.
        /// </summary>
        public bool GetIsRunning(string ipPrinter)
        {
            if (modelsIsRunning.ContainsKey(ipPrinter))
            {
                return modelsIsRunning[ipPrinter];
            }
            else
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
            Settings_MFPM c = Settings_MFPM.Instance;

            _trace.Write("----------------------------------------------------------------------------------------");
            _trace.Write("Epson (" + _printer.IpAddress + ") - Iniciou o processo de bilhetagem por equipamento...");
            _trace.Write("Selecionando o modelo da impressora...");
            _trace.Write("Modelo: " + _printer.ModelName.ToLower());

            _trace.Write("Lendo a impressora Epson: " + _printer.IpAddress + " - SerialNumber: " + _printer.SerialNumber);
            SetIsRunning(_printer.IpAddress, true);
            while (this.GetIsRunning(_printer.IpAddress))
            {
                _trace.Write("Procurando por novas bilhetagens...");
                _trace.Write(_printer.ModelName.ToUpper());
                // Exact match after uppercasing, so a model name with any extra text, such as a
                // suffix, falls to the default branch.
                switch (_printer.ModelName.ToUpper())
                {
                    case "WF-C5710":
                    case "WF-C5790":
                    case "WF-M5799":
                    case "WF-C5810":
                    case "WF-C5890":
                        _trace.Write("Entrou na regra da 'WF-C5799'");
                        // chama a regra da 5799
                        {
                            Billing_EpsonWFC5799 _epsonWFC5799 = new Billing_EpsonWFC5799(_trace, _printer);
                            _epsonWFC5799.StartCollect();

                            SetIsRunning(_printer.IpAddress, false); ;
                        }
                        break;
                    default:
                        _trace.Write("Blado");
                        break;
                }

                int seconds = 0;
                // The interval unit must be exactly "Horas" or "Minutos"; any other value leaves 0
                // and there is no wait. The value is in milliseconds, as Thread.Sleep expects, so
                // 2 "Minutos" gives 120000.
                if (c.Printer_Epson.TimeBillingEspecificEpsonSendDCType == "Horas")
                {
                    seconds = (int)TimeSpan.FromHours(c.Printer_Epson.TimeBillingEspecificEpsonSendDCInfo).TotalMilliseconds;
                }
                if (c.Printer_Epson.TimeBillingEspecificEpsonSendDCType == "Minutos")
                {
                    seconds = (int)TimeSpan.FromMinutes(c.Printer_Epson.TimeBillingEspecificEpsonSendDCInfo).TotalMilliseconds;
                }

                _trace.Write("Aguardando " + seconds.ToString() + " segundos... que representa um total de " + c.Printer_Epson.TimeBillingEspecificEpsonSendDCInfo.ToString() + " " + c.Printer_Epson.TimeBillingEspecificEpsonSendDCType);

                System.Threading.Thread.Sleep(seconds);

                seconds = 0;
                if (c.Printer_Epson.TimeBillingEspecificEpsonSendDCType == "Horas")
                {
                    seconds = (int)TimeSpan.FromHours(c.Printer_Epson.TimeBillingEspecificEpsonSendDCInfo).TotalMilliseconds;
                }
                if (c.Printer_Epson.TimeBillingEspecificEpsonSendDCType == "Minutos")
                {
                    seconds = (int)TimeSpan.FromMinutes(c.Printer_Epson.TimeBillingEspecificEpsonSendDCInfo).TotalMilliseconds;
                }

                // Clearing the flag ends the loop, so the wait above runs once after the single
                // collection pass.
                SetIsRunning(_printer.IpAddress, false); ;
            }

            _trace.Write("Fim da coleta de dados da impressora Epson - " + _printer.ModelName);
            _trace.Write("----------------------------------------------------------------------------------------");
        }
    }
}
