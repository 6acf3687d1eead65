/*
 * Runs a repeating collection loop for one printer. On each pass, if the model name is "MINOLTA
 * BIZHUB C258" in any letter case, it starts a new Billing_KonicaMininoltaBizhubC258 collection,
 * unless the shared collector still reports IsProcessing, and then sleeps for the configured
 * interval. The running flag is kept per IP in an instance dictionary, while the collector sits in
 * a static field shared by every instance of this class. StartCollect blocks until its page is
 * handled, so each pass finishes its collection before it sleeps. Other model names only sleep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;

namespace EVDEFEN.MFPM.Billing.Konica
{
    public class Process_CollectKonicaJobs
    {
        public Trace _trace;
        private Printer _printer;

        /// <summary>
        /// Running flags keyed by printer IP. The dictionary belongs to this instance, so a new
        /// instance starts with no entries.
        /// </summary>
        private Dictionary<string, bool> modelsIsRunning = null;
        private static Dictionary<string, object> billingKonica;
        /// <summary>
        /// Static, so one collector is shared by all instances and all printers. It holds the most
        /// recently started collection.
        /// </summary>
        private static Billing_KonicaMininoltaBizhubC258 billingKonicaMininoltaBizhubC258;

        /// <summary>
        /// classe para coletar os konica jobs
        /// </summary>
        /// <param name="printer">Impressora alvo</param>
        /// <param name="trace">Trace</param>
        public Process_CollectKonicaJobs(Printer printer, Trace trace)
        {
            _printer = printer;
            _trace = trace;
            modelsIsRunning = new Dictionary<string, bool>();

            _trace.Write("Iniciando uma nova instância da Process_CollectKonicaJobs");
        }

        /// <summary>
        /// Obtém o estado de bilhetando
        /// </summary>
        /// <param name="ipPrinter">IP da impressora</param>
        /// <returns></returns>
        public bool GetIsRunning(string ipPrinter)
        {
            // An IP with no entry counts as not running.
            if (modelsIsRunning.ContainsKey(ipPrinter))
            {
                return modelsIsRunning[ipPrinter] == true;
            }

            return false;
        }

        /// <summary>
        /// Define um novo estado de bilhetando
        /// </summary>
        /// <param name="ipPrinter">IP da impressora</param>
        /// <param name="isRun"></param>
        private void SetIsRunning(string ipPrinter, bool isRun)
        {
            // Adds the IP on first use and overwrites the flag afterwards.
            if (!modelsIsRunning.ContainsKey(ipPrinter))
            {
                modelsIsRunning.Add(ipPrinter, isRun);
            }
            else
            {
                modelsIsRunning[ipPrinter] = isRun;
            }
        }

        /// <summary>
        /// Inclui/Edita o objeto que cuida da bilhetagem de uma impressora especificada
        /// </summary>
        /// <param name="ipPrinter">IP da impressora</param>
        /// <param name="billingClass">Instância da classe que cuida da bilhetagem</param>
        private void SetBillingKonica(string ipPrinter, object billingClass)
        {
            if (!billingKonica.ContainsKey(ipPrinter))
            {
                billingKonica.Add(ipPrinter, billingClass);
            }
            else
            {
                billingKonica[ipPrinter] = billingClass;
            }
        }

        /// <summary>
        /// Obtém o objeto que cuida da bilhetagem para a impressora
        /// </summary>
        /// <param name="ipPrinter">IP da impressora</param>
        /// <returns></returns>
        private object GetBillingKonica(string ipPrinter)
        {
            if (!billingKonica.ContainsKey(ipPrinter))
            {
                return null;
            }
            else
            {
                return billingKonica[ipPrinter];
            }
        }

        /// <summary>
        /// Process this instance
        /// </summary>
        public void Process()
        {
            Settings_MFPM settingMFPM = Settings_MFPM.Instance;

            // Inicia a coleta dos dados da impressora
            _trace.Write("----------------------------------------------------------------------");
            _trace.Write("Konica (" + _printer.IpAddress + ") - Iniciou o processo de bilhetagem por equipamento...");

            _trace.Write("[IMPRESSORAS STATUS]");
            // ToList takes a snapshot before tracing. On a new instance the dictionary is still
            // empty here, because only the SetIsRunning call below adds entries.
            foreach (KeyValuePair<string, bool> item in modelsIsRunning.ToList())
            {
                _trace.Write("IP: " + item.Key + " - Status: " + item.Value.ToString());
            }
            _trace.Write("[\\IMPRESSORAS STATUS]");

            _trace.Write("Selecionando o modelo da impressora...");
            _trace.Write("Modelo: " + _printer.ModelName.ToUpper());


            // The loop below runs while this flag is true. Within this class it is only ever set
            // to true, so Process keeps looping unless another caller changes the flag.
            SetIsRunning(_printer.IpAddress, true);

            while (GetIsRunning(_printer.IpAddress))
            {
                _trace.Write("Procurando por novas bilhetagens....");

                // ToUpper makes the model match ignore letter case. Unmatched models fall to
                // default and only wait.
                switch (_printer.ModelName.ToUpper())
                {

                    case "MINOLTA BIZHUB C258":
                        try
                        {
                            _trace.Write("KONICA: Preparando para iniciar a coleta dos dados....");
                            
                            // The first pass creates the shared collector. Later passes replace it
                            // with a fresh instance only when the current one's IsProcessing is
                            // false. Otherwise the pass just traces that it is busy.
                            if (Process_CollectKonicaJobs.billingKonicaMininoltaBizhubC258 == null)
                            {
                                Process_CollectKonicaJobs.billingKonicaMininoltaBizhubC258 = new Billing_KonicaMininoltaBizhubC258(_trace);
                                Process_CollectKonicaJobs.billingKonicaMininoltaBizhubC258.StartCollect(_printer);
                            }
                            else
                            {
                                if (!Process_CollectKonicaJobs.billingKonicaMininoltaBizhubC258.IsProcessing)
                                {
                                    _trace.Write("KONICA: Liberado o processamento de dados....");

                                    Process_CollectKonicaJobs.billingKonicaMininoltaBizhubC258 = new Billing_KonicaMininoltaBizhubC258(_trace);
                                    Process_CollectKonicaJobs.billingKonicaMininoltaBizhubC258.StartCollect(_printer);
                                }
                                else
                                {
                                    _trace.Write("KONICA: O processo ainda está ocupado!");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _trace.Write("Erro ao tentar instanciar Billing_KonicaMininoltaBizhubC258");
                            _trace.Write(ex.StackTrace);
                        }
                        break;
                    default:
                        break;
                }

                


                int time = 0;
                // Converts the configured amount to milliseconds. "Horas" reads it as hours and
                // "Minutos" as minutes. Any other type leaves time at 0, so the loop repeats
                // without waiting.
                if (settingMFPM.Printer_Konica.TimeBillingEspecificKonicaSendDCType == "Horas")
                {
                    time = (int)TimeSpan.FromHours((double)settingMFPM.Printer_Konica.TimeBillingEspecificKonicaSendDCInfo).TotalMilliseconds;

                }
                if (settingMFPM.Printer_Konica.TimeBillingEspecificKonicaSendDCType == "Minutos")
                {
                    time = (int)TimeSpan.FromMinutes((double)settingMFPM.Printer_Konica.TimeBillingEspecificKonicaSendDCInfo).TotalMilliseconds;

                }

                _trace.Write("Agurandando " + time + " minutos... que representa um total de " + settingMFPM.Printer_Konica.TimeBillingEspecificKonicaSendDCInfo + " " + settingMFPM.Printer_Konica.TimeBillingEspecificKonicaSendDCType);
                // The wait runs twice per pass, so each pass pauses for twice the configured
                // interval. Example: "Minutos" with 5 gives 300000 ms per sleep, 10 minutes in
                // total.
                Thread.Sleep(time);
                _trace.Write("Agurandando " + time + " minutos... que representa um total de " + settingMFPM.Printer_Konica.TimeBillingEspecificKonicaSendDCInfo + " " + settingMFPM.Printer_Konica.TimeBillingEspecificKonicaSendDCType);
                Thread.Sleep(time);
            }

            _trace.Write("Fim da coleta de dados da impressora Konica - " + _printer.ModelName);
            _trace.Write("----------------------------------------------------------------------");
        }
    }
}
