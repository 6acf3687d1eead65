using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.Billing.Ricoh
{
    /// <summary>
    /// The SNMP half of SNMPMonitor: the printer's job table of the Job Monitoring MIB (RFC 2707),
    /// walked by job state, then owner, impressions and job name read for each completed job.
    /// </summary>
    public partial class SNMPMonitor
    {
        private const string JobStateColumn = "1.3.6.1.4.1.2699.1.1.1.3.1.1.2";
        private const string JobImpressionsColumn = "1.3.6.1.4.1.2699.1.1.1.3.1.1.8";
        private const string JobOwnerColumn = "1.3.6.1.4.1.2699.1.1.1.3.1.1.9";
        private const string AttributeOctetsColumn = "1.3.6.1.4.1.2699.1.1.1.4.1.1.4";
        private const string JobNameAttribute = "23.1";
        private const int JobStateCompleted = 9;

        partial void ReadJobsTable(List<Job_Ricoh> jobs)
        {
            string oid = JobStateColumn;
            try
            {
                while (true)
                {
                    object state = SnmpManager.GetNextResponse(ref oid, _printer.IpAddress, _printer.Community, 161, 1, 2000);
                    oid = oid.TrimStart('.');
                    if (state == null || !oid.StartsWith(JobStateColumn + "."))
                        break;
                    if (Convert.ToInt32(state.ToString()) != JobStateCompleted)
                        continue;

                    // The row index is "<job set>.<job number>".
                    string index = oid.Substring(JobStateColumn.Length + 1);
                    Job_Ricoh job = new Job_Ricoh();
                    job.Type = Enum_JobTypes.Print;
                    job.Ricoh_SelectedJobID = Convert.ToInt32(index.Split('.')[1]);
                    job.Ricoh_TotalPages = Convert.ToInt32("0" + Snmp.ReadOID(_printer.IpAddress, _printer.Community, JobImpressionsColumn + "." + index));
                    job.User = Snmp.ReadOID(_printer.IpAddress, _printer.Community, JobOwnerColumn + "." + index);
                    job.Title = Snmp.ReadOID(_printer.IpAddress, _printer.Community, AttributeOctetsColumn + "." + index + "." + JobNameAttribute);
                    job.Domain = string.Empty;
                    job.ReadTime = DateTime.Now;
                    jobs.Add(job);
                }
            }
            catch (Exception ex)
            {
                _trace.Write("Falha ao ler a tabela de jobs (" + oid + "): " + ex.Message);
            }
        }
    }
}
