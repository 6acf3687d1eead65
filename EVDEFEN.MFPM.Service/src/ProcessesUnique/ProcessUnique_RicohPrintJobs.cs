/*
 * Polls one printer through an SNMPMonitor every 5 seconds. The constructor builds the monitor for
 * the printer, and Execute calls its ThreadMonitor method repeatedly while running, writing no
 * trace line per pass.
 */
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Billing.Ricoh;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;

namespace EVDEFEN.MFPM.Service.ProcessesUnique
{
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.MFPM.Billing.Ricoh;
    using EVDEFEN.MFPM.PrintersControl.Printers;
    using System;

    public class ProcessUnique_RicohPrintJobs : ProcessUnique_Base
    {
        private Printer _printer;
        private SNMPMonitor _snmpMonitor;
        private Trace _rootTrace;

        public ProcessUnique_RicohPrintJobs(Printer printer)
            : base()
        {
            // A failure here is swallowed and leaves _snmpMonitor and _rootTrace unset, and
            // Execute needs both.
            try
            {
                Settings_MFPM settings = Settings_MFPM.Instance;
                this._rootTrace = TraceManager.GetInstance(settings.TraceFolder, "Root-ProcessUnique_RicohPrintJobs");
                this._printer = printer;
                this._snmpMonitor = new SNMPMonitor(this._rootTrace, printer);
            }
            catch (Exception)
            {
            }
        }

        public override void SetIntervalSeconds()
        {
            // 5 seconds between ThreadMonitor calls.
            this.IntervalSeconds = (int)TimeSpan.FromSeconds(5).TotalSeconds;
        }


        public override void Execute()
        {
            _rootTrace.Write("Iniciando...");
            while (Running)
            {
                try
                {
                    this._snmpMonitor.ThreadMonitor();
                    // If ThreadMonitor throws, this wait is skipped and the next call follows at
                    // once.
                    this.WaitSeconds(this.IntervalSeconds);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
