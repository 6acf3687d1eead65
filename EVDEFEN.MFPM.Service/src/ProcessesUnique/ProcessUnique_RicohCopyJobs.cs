/*
 * Runs copy-and-scan billing through Billing_Ricoh for one printer every 50 seconds. The
 * constructor builds one Billing_Ricoh for the printer, and Execute calls its RunCopyAndScan
 * repeatedly while running.
 */
namespace EVDEFEN.MFPM.Service.ProcessesUnique
{
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.Core.EnumsControl;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.MFPM.Billing.Ricoh;
    using EVDEFEN.MFPM.PrintersControl.Printers;
    using System;

    public class ProcessUnique_RicohCopyJobs : ProcessUnique_Base
    {
        private Printer _printer;
        private Billing_Ricoh _billingRicoh;
        private Trace _rootTrace;

        public ProcessUnique_RicohCopyJobs(Printer printer)
            : base()
        {
            // Any setup error is swallowed and leaves the fields unset; Execute needs _rootTrace
            // and _billingRicoh to be set here.
            try
            {
                Settings_MFPM settings = Settings_MFPM.Instance;
                this._rootTrace = TraceManager.GetInstance(settings.TraceFolder, "Root-ProcessUnique_RicohCopyJobs");
                this._printer = printer;
                this._billingRicoh = new Billing_Ricoh(this._rootTrace, printer);
            }
            catch (Exception)
            {
            }
        }

        public override void SetIntervalSeconds()
        {
            this.IntervalSeconds = (int)TimeSpan.FromSeconds(50).TotalSeconds;
        }


        public override void Execute()
        {
            _rootTrace.Write("Iniciando...");


            while (Running)
            {
                try
                {
                    this._billingRicoh.RunCopyAndScan();
                    _rootTrace.Write("Aguardando 50 segundos");
                    // The wait sits inside the try, so when RunCopyAndScan throws, the loop calls
                    // it again without waiting.
                    this.WaitSeconds(this.IntervalSeconds);
                }
                catch (Exception)
                {
                }
            }
        }
    }

}
