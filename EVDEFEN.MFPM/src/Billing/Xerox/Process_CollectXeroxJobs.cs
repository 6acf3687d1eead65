/*
 * Runs one billing collection pass for a single printer and then holds the calling thread for a
 * configured pause. Process marks the printer's IP as running in a per-instance dictionary and
 * logs that dictionary when the trace level is above 1. It hands the printer to the model-specific
 * collector when the model name matches one of three listed values, then sleeps and clears the
 * flag. The running state lives only in this instance, so separate instances do not see each
 * other's flags.
 */
using EVDEFEN.MFPM.Billing.Xerox.WorkCentre5335;
using System.Collections.Generic;
using System;
using System.Threading;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.Commons.Core.TraceControl;
using System.Linq;

namespace EVDEFEN.MFPM.Billing.Xerox
{
    /// <summary>
    /// Classe responsável por coletar as informações
    /// de bilhetagem para as impressoras xerox.
    /// </summary>
    public class Process_CollectXeroxJobs
    {
        #region Atributos

        private Printer _printer;
        public Trace _trace;

        #endregion

        /// <summary>
        /// Running flag per printer IP address; an IP that was never set reads as not running.
        /// </summary>
        private Dictionary<string, bool> modelsIsRunning = null;

        #region Construtor

        public Process_CollectXeroxJobs(Printer printer, EVDEFEN.Commons.Core.TraceControl.Trace trace)
        {
            _printer = printer;
            _trace = trace;

            //Para controlar a thread bloqueada

            modelsIsRunning = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Returns false for an unknown IP instead of throwing, so callers can query any address.
        /// </summary>
        public bool GetIsRunning(string ipPrinter) {

            if (modelsIsRunning.ContainsKey(ipPrinter))
            {
                return modelsIsRunning[ipPrinter];
            }
            return false;
        }

        /// <summary>
        /// Adds the key on first use and overwrites it afterwards, so repeated calls for the same
        /// IP never raise a duplicate-key error.
        /// </summary>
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
        #endregion

        #region Metodos

        /// <summary>
        /// Irá percorrer todas as impressoras
        /// coletando suas informações necssarias.
        /// </summary>
        public void Process()
        {
            //Inicializa o log
            Settings_MFPM settings = Settings_MFPM.Instance;
            _trace.Write("----------------------------------------------------------------------");
            _trace.Write("Xerox (" + _printer.IpAddress + ") - Iniciou o processo de bilhetagem por equipamento...");

            if (settings.Trace > 1)
            {
                _trace.Write("[IMPRESSORAS STATUS]");
                // ToList copies the entries before they are logged, so the loop walks a snapshot
                // rather than the live dictionary.
                foreach (KeyValuePair<string, bool> keyValue in modelsIsRunning.ToList())
                {
                    _trace.Write("IP: " + keyValue.Key + " - Status: " + keyValue.Value.ToString());
                }
                _trace.Write("[\\IMPRESSORAS STATUS]");
                
            }

            _trace.Write("Selecionando o modelo da impressora...");
            _trace.Write("Modelo: " + _printer.ModelName.ToLower());

            //Pega o status de EmExecucao
            _trace.Write("Lendo a improssroa: " + _printer.IpAddress + " - SerialNumber: " + _printer.SerialNumber);
            SetIsRunning(_printer.IpAddress, true);

            if (GetIsRunning(_printer.IpAddress))
            {
                _trace.Write("Procurando por novas bilhetagens....");
                // Upper-casing the model name makes the match case-insensitive; any other model
                // skips collection but still goes through the wait below.
                switch (_printer.ModelName.ToUpper())
                {
                    case "WORKCENTRE 5325":
                    case "WORKCENTRE 5330":
                    case "WORKCENTRE 5335":
                        _trace.Write("Preparando para iniciar a coleta dos dados....");
                        _trace.Write("IP: " + _printer.IpAddress + " - SerialNumber: " + _printer.SerialNumber);
                        Billing_XeroxWorkCentre5335 process = new Billing_XeroxWorkCentre5335(_trace, _printer);
                        process.StartCollect();
                        break;
                }

                // Stays 0 when TypeTime is neither of the two accepted strings, so Sleep returns
                // at once. Example: a setting of 2 with Horas gives 7,200,000 ms, and 30 with
                // Minutos gives 1,800,000 ms.
                int _timeWaitExecution = 0;

                //Se for horas
                if (settings.Printer_Xerox.TypeTime == "Horas")
                {
                    _timeWaitExecution = (int)TimeSpan.FromHours(settings.TimeBillingEspecificHPSendDCInfo).TotalMilliseconds;
                }
                //Se for mintutos
                if (settings.Printer_Xerox.TypeTime == "Minutos")
                {
                    _timeWaitExecution = (int)TimeSpan.FromMinutes(settings.TimeBillingEspecificHPSendDCInfo).TotalMilliseconds;
                }
                _trace.Write("Agurandando " + _timeWaitExecution + "... que representa um total de " + settings.Printer_Xerox.Time + " " + settings.Printer_Xerox.TypeTime);
                // Blocks the calling thread for the whole interval; the IP stays flagged as
                // running until it ends.
                Thread.Sleep(_timeWaitExecution);

                _trace.Write("Liberando o processo para outra impressora");
                SetIsRunning(_printer.IpAddress, false);
            }
        }
        #endregion
    }
}
