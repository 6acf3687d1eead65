/*
 * Runs fax billing through Billing_Ricoh for one printer every 5 minutes, using one instance built
 * in the constructor whose RunFaxes Execute calls repeatedly while running.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Billing.Ricoh;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;

namespace EVDEFEN.MFPM.Service.ProcessesUnique
{
    public class ProcessUnique_RicohFaxJobs : ProcessUnique_Base
    {
        private Printer _printer;
        private Billing_Ricoh _billingRicoh;
        private Trace _rootTrace;

        public ProcessUnique_RicohFaxJobs(Printer printer)
            : base()
        {
            // Errors here are swallowed and leave the fields that Execute depends on unset.
            try
            {
                Settings_MFPM settings = Settings_MFPM.Instance;
                this._rootTrace = TraceManager.GetInstance(settings.TraceFolder, "Root-ProcessUnique_RicohFaxJobs");
                this._printer = printer;
                this._billingRicoh = new Billing_Ricoh(this._rootTrace, printer);
            }
            catch (Exception)
            {
            }
        }

        public override void SetIntervalSeconds()
        {
            // 300 seconds between RunFaxes calls.
            this.IntervalSeconds = (int)TimeSpan.FromMinutes(5).TotalSeconds;
        }


        public override void Execute()
        {
            _rootTrace.Write("Iniciando...");


            while (Running)
            {
                try
                {
                    this._billingRicoh.RunFaxes();
                    _rootTrace.Write("Aguardando 5 minutos");
                    // Inside the try, so when RunFaxes throws, the next call follows without a
                    // wait.
                    this.WaitSeconds(this.IntervalSeconds);
                }
                catch (Exception)
                {
                }
            }
        }
    }

}
