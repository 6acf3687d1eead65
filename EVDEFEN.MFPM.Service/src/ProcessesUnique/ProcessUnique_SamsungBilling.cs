/*
 * Runs billing through Billing_Samsung for one printer, first after 30 seconds and then every 10
 * minutes. Each pass builds a new Billing_Samsung from the stored printer and trace and calls
 * Process on it.
 */
namespace EVDEFEN.MFPM.Service.ProcessesUnique
{
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.MFPM.Billing.Samsung;
    using EVDEFEN.MFPM.PrintersControl.Printers;
    using System;

    public class ProcessUnique_SamsungBilling : ProcessUnique_Base
    {
        private Printer _printer;
        private Trace _rootTrace;

        public ProcessUnique_SamsungBilling(Printer printer)
            : base()
        {
            // Errors are swallowed; Execute needs _printer and _rootTrace to be set here.
            try
            {
                this._printer = printer;
                Settings_MFPM settings = Settings_MFPM.Instance;
                this._rootTrace = TraceManager.GetInstance(settings.TraceFolder, "Root-ProcessUnique_SamsungBilling");
            }
            catch (Exception)
            {
            }
        }

        public override void SetIntervalSeconds()
        {
            try
            {
                // 600 seconds between passes.
                this.IntervalSeconds = (int)TimeSpan.FromMinutes(10).TotalSeconds;
            }
            catch (Exception )
            {

            }
        }

        public override void Execute()
        {
            this.WaitSeconds((int)TimeSpan.FromSeconds(30).TotalSeconds);
            while (Running)
            {
                try
                {
                    this._rootTrace.Write("Iniciando...");
                 
                    // No Billing_Samsung instance is kept from one pass to the next.
                    Billing_Samsung billing = new Billing_Samsung(this._printer, this._rootTrace);
                    billing.Process(this._printer);
                    billing = null;

                    // Inside the try, so a failed pass goes straight into the next one without
                    // waiting.
                    this.WaitSeconds(this.IntervalSeconds);
                }
                catch (Exception )
                {
                    
                }
            }
      
        }

    }
}
