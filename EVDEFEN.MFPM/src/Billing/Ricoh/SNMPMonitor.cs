using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.Billing.Ricoh
{
    /// <summary>
    /// Print-job monitor of one Ricoh printer, run every few seconds by
    /// ProcessUnique_RicohPrintJobs: each call reads the printer's job table over SNMP
    /// (SNMPMonitor.Snmp.cs) and bills the completed jobs numbered above the last one seen. As
    /// with the web pages of Billing_Ricoh, the first pass only notes where the printer is.
    /// </summary>
    public partial class SNMPMonitor
    {
        private Printer _printer;
        private Trace _rootTrace;
        private Trace _trace;
        private WriteJobsLog _writeJobs = new WriteJobsLog();
        private int _lastJobIndex = -1;

        public SNMPMonitor(Trace rootTrace, Printer printer)
        {
            _printer = printer;
            _rootTrace = rootTrace;
            _trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "Billing-Ricoh_SNMP - " + printer.IpAddress);
        }

        public void ThreadMonitor()
        {
            if (!Core.Instance.Network.DoPing(_printer.IpAddress))
            {
                _trace.Write("impressora " + _printer.IpAddress + " off-line");
                return;
            }

            List<Job_Ricoh> jobs = new List<Job_Ricoh>();
            ReadJobsTable(jobs);
            if (jobs.Count == 0)
                return;

            int newest = 0;
            jobs.ForEach(j => newest = Math.Max(newest, j.Ricoh_SelectedJobID));
            // The printer numbers its jobs again from 1 after a restart.
            if (newest < _lastJobIndex)
                _lastJobIndex = 0;
            if (_lastJobIndex == -1)
            {
                _trace.Write("Primeira leitura, último job da impressora: " + newest);
                _lastJobIndex = newest;
                return;
            }

            File_KBF fileKbf = new File_KBF();
            foreach (Job_Ricoh job in jobs)
            {
                if (job.Ricoh_SelectedJobID <= _lastJobIndex)
                    continue;
                job.PagesColor = _printer.IsColor ? job.Ricoh_TotalPages : 0;
                job.PagesMono = _printer.IsColor ? 0 : job.Ricoh_TotalPages;
                _writeJobs.Write(ref fileKbf, _printer, job);
            }
            _lastJobIndex = newest;

            if (fileKbf.JobsList.Count > 0)
            {
                string path = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(fileKbf, false, null);
                _trace.Write("Escreveu arquivo: " + path);
            }
        }

        /// <summary>
        /// Adds the completed print jobs of the printer's job table to jobs.
        /// </summary>
        partial void ReadJobsTable(List<Job_Ricoh> jobs);
    }
}
