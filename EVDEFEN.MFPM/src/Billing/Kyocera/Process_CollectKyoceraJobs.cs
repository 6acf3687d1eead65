/*
 * Runs the repeating billing loop for one Kyocera printer. Process picks a collector by the
 * upper-cased model name, runs one collection, waits the configured interval and repeats. The
 * collector objects are static, so every instance of this class shares one collector per model
 * whatever printer it serves, and each cycle replaces it. For the ECOSYS model,
 * Billing_KyoceraECOSYS_M3550idn.IsProcessing decides whether a cycle collects or only waits.
 * Running flags are kept per instance and keyed by printer IP address.
 */
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Billing.Kyocera;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TesteHomologacoesImpressora;

namespace EVDEFEN.MFPM.Billing.Kyocera
{
    public class Process_CollectKyoceraJobs
    {
        private Printer _printer;
        public Trace _trace;

        /// <summary>
        /// Criando essa variável como estática, falimos que a primeira classe que for utilizar a Process_CollectKyoceraJobs, seja a principal. 
        /// </summary>
        private static Dictionary<string, object> billingKyocera;
        private static Billing_KyoceraKM2810 billing_KyoceraKM2810;
        private static Billing_KyoceraECOSYS_M3550idn billing_KyoceraECOSYS_M3550idn;
        /// <summary>
        /// Per-instance map from printer IP to running flag; each instance serves one printer, so
        /// in practice it holds that printer's key.
        /// </summary>
        private Dictionary<string, bool> modelsIsRunning = null;

        public Process_CollectKyoceraJobs(Printer printer, Trace trace)
        {
            this._printer = printer;
            this._trace = trace;
            this.modelsIsRunning = new Dictionary<string, bool>();
            this._trace.Write("Iniciando uma nova instância da Process_CollectKyoceraJobs");
        }

        public bool GetIsRunning(string ipPrinter)
        {
            // An IP that was never set counts as not running.
            if (this.modelsIsRunning.ContainsKey(ipPrinter))
            {
                return this.modelsIsRunning[ipPrinter];
            }
            else return false;
        }

        /// <summary>
        /// Adds the key on first use and overwrites it afterwards, so repeated calls never throw on
        /// a duplicate key.
        /// </summary>
        private void SetIsRunning(string ipPrinter, bool isRun)
        {
            if (!this.modelsIsRunning.ContainsKey(ipPrinter))
            {
                this.modelsIsRunning.Add(ipPrinter, isRun);
            }
            else
            {
                this.modelsIsRunning[ipPrinter] = isRun;
            }
        }

        private void SetBillingKyocera(string ipPrinter, object billingClass)
        {
            if (!billingKyocera.ContainsKey(ipPrinter))
            {
                billingKyocera.Add(ipPrinter, billingClass);
            }
            else
            {
                billingKyocera[ipPrinter] = billingClass;
            }
        }

        private object GetbillingKyocera(string ipPrinter)
        {
            if (!billingKyocera.ContainsKey(ipPrinter))
            {
                return null;
            }
            else
            {
                return billingKyocera[ipPrinter];
            }
        }

        /// <summary>
        /// Blocks the calling thread. SetIsRunning is only ever called with true, so the while loop
        /// keeps cycling for as long as the thread runs.
        /// </summary>
        public void Process()
        {
            this._trace.Write("----------------------------------------------------------------------");
            this._trace.Write("Kyocera (" + this._printer.IpAddress + ") - Iniciou o processo de bilhetagem por equipamento...");
            this._trace.Write("[IMPRESSORAS STATUS]");
            // ToList copies the entries before they are enumerated for the status trace.
            foreach (KeyValuePair<string, bool> item in this.modelsIsRunning.ToList())
            {
                this._trace.Write("IP: " + item.Key + " - Status: " + item.Value.ToString());
            }
            this._trace.Write("[\\IMPRESSORAS STATUS]");

            this._trace.Write("Selecionando o modelo da impressora...");
            this._trace.Write("Modelo: " + this._printer.ModelName.ToUpper());

            SetIsRunning(this._printer.IpAddress, true);
            while (GetIsRunning(this._printer.IpAddress))
            {
                this._trace.Write("Procurando por novas bilhetagens....");
                // Exact match on the upper-cased name: only "KM-2810" goes to the KM-2810
                // collector. Every other model, unknown ones included, uses the ECOSYS M3550idn
                // collector.
                switch (this._printer.ModelName.ToUpper())
                {
                    case "KM-2810":
                        this._trace.Write("Entrou na regra KM-2810");
                        this.StartKM2810();
                        break;
                    case "ECOSYS M3550IDN":
                        this._trace.Write("Entrou na regra ECOSYS M3550IDN");
                        this.StartECOSYS_M3550idn();
                        break;
                    default:
                        this._trace.Write("Entrou na regra padrão (ECOSYS M3550IDN)");
                        this.StartECOSYS_M3550idn();
                        break;
                }
            }

            this._trace.Write("Fim da coleta de dados da impressora Kyocera - " + this._printer.ModelName);
            this._trace.Write("----------------------------------------------------------------------");
        }


        /// <summary>
        /// Runs one collection cycle with the KM-2810 collector, then waits. A new collector is
        /// built whenever the shared one is missing or not busy. IsProcessing is read on the stored
        /// instance.
        /// </summary>
        private void StartKM2810()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            #region Collect_CollectMajorInformationsFromKyoceraJobs

            try
            {
                this._trace.Write("Kyocera: Preparando para iniciar a coleta dos dados....");
                if (billing_KyoceraKM2810 == null)
                {
                    billing_KyoceraKM2810 = new Billing_KyoceraKM2810(_trace);
                    billing_KyoceraKM2810.StartCollect(this._printer);
                }
                else
                {
                    //Valida se o processo já esta ocupado ainda ou não.
                    if (!billing_KyoceraKM2810.IsProcessing)
                    {
                        this._trace.Write("Kyocera:     ....");
                        billing_KyoceraKM2810 = new Billing_KyoceraKM2810(_trace);
                        billing_KyoceraKM2810.StartCollect(this._printer);
                    }
                    else
                    {
                        this._trace.Write("Kyocera: O processo ainda está ocupado!");
                    }
                }
            }
            catch (Exception e)
            {
                this._trace.Write("Erro ao tentar instanciar Billing_KyoceraMininoltaBizhubC258");
                this._trace.Write(e.StackTrace);
            }

            int sleepTime = 0;

            // Only "Horas" and "Minutos" set a wait. Any other value leaves 0, so Process starts
            // the next cycle at once. Example: 2 with "Minutos" gives 120000 ms.
            if (settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCType == "Horas")
            {
                // The cast to int limits the interval to int.MaxValue milliseconds, about 596
                // hours.
                sleepTime = (int)TimeSpan.FromHours(settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCInfo).TotalMilliseconds;
            }

            if (settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCType == "Minutos")
            {
                sleepTime = (int)TimeSpan.FromMinutes(settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCInfo).TotalMilliseconds;
            }

            this._trace.Write("Agurandando " + sleepTime.ToString() + " minutos... que representa um total de " + settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCInfo.ToString() + " " + settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCType);
            // The interval is slept twice, so 2 minutes configured means 4 minutes between
            // collections.
            Thread.Sleep(sleepTime);
            this._trace.Write("Agurandando " + sleepTime.ToString() + " minutos... que representa um total de " + settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCInfo.ToString() + " " + settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCType);
            Thread.Sleep(sleepTime);
            #endregion
        }

        /// <summary>
        /// Runs one collection cycle with the ECOSYS M3550idn collector, then the same double wait
        /// as StartKM2810. IsProcessing is static on the collector class. When Process runs for
        /// several printers at once, a printer that finds another collection in progress skips its
        /// turn and only waits.
        /// </summary>
        private void StartECOSYS_M3550idn()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            #region Collect_CollectMajorInformationsFromKyoceraJobs

            try
            {
                this._trace.Write("Kyocera ECOSYS M3550idn: Preparando para iniciar a coleta dos dados....");
                if (billing_KyoceraECOSYS_M3550idn == null)
                {
                    this._trace.Write("Inializando pela primeira vez após a inicialização do serviço do coletor...");
                    this._trace.Write("Kyocera ECOSYS M3550idn: ....");
                    billing_KyoceraECOSYS_M3550idn = new Billing_KyoceraECOSYS_M3550idn(_trace);
                    billing_KyoceraECOSYS_M3550idn.StartCollect(this._printer);
                }
                else
                {
                    //Valida se o processo já esta ocupado ainda ou não.
                    if (!Billing_KyoceraECOSYS_M3550idn.IsProcessing)
                    {
                        this._trace.Write("Kyocera ECOSYS M3550idn: ....");
                        // A fresh collector is built on each free cycle, and its constructor takes
                        // a new trace and rebuilds the log paths. Assigning the static field
                        // replaces the collector for every instance of this class.
                        billing_KyoceraECOSYS_M3550idn = new Billing_KyoceraECOSYS_M3550idn(_trace);
                        billing_KyoceraECOSYS_M3550idn.StartCollect(this._printer);
                    }
                    else
                    {
                        this._trace.Write("Kyocera ECOSYS M3550idn: O processo ainda está ocupado!");
                    }
                }
            }
            catch (Exception e)
            {
                // Errors that StartCollect does not catch itself end up here, such as those from
                // the constructor or from reading the log file. Only the stack trace is written,
                // and the wait still follows.
                this._trace.Write("Erro ao tentar instanciar a bilhetagem da Kyocera ECOSYS M3550idn");
                this._trace.Write(e.StackTrace);
            }

            int sleepTime = 0;

            if (settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCType == "Horas")
            {
                sleepTime = (int)TimeSpan.FromHours(settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCInfo).TotalMilliseconds;
            }

            if (settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCType == "Minutos")
            {
                sleepTime = (int)TimeSpan.FromMinutes(settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCInfo).TotalMilliseconds;
            }

            this._trace.Write("Agurandando " + sleepTime.ToString() + " minutos... que representa um total de " + settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCInfo.ToString() + " " + settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCType);
            Thread.Sleep(sleepTime);
            this._trace.Write("Agurandando " + sleepTime.ToString() + " minutos... que representa um total de " + settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCInfo.ToString() + " " + settings.Printer_Kyocera.TimeBillingEspecificKyoceraSendDCType);
            Thread.Sleep(sleepTime);
            #endregion
        }
    }
}
