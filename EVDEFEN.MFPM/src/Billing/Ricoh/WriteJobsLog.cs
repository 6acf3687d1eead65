using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.MFPM.PrintersControl.Printers;

namespace EVDEFEN.MFPM.Billing.Ricoh
{
    /// <summary>
    /// Adds one Ricoh job, read from the web pages or over SNMP, to the billing file.
    /// </summary>
    public class WriteJobsLog
    {
        public void Write(ref File_KBF fileKbf, Printer printer, Job_Ricoh job)
        {
            File_KBF.Job kbfJob = new File_KBF.Job(printer.SerialNumber);
            kbfJob.Type = job.Type;
            kbfJob.User = job.User ?? string.Empty;
            kbfJob.Title = job.Title ?? string.Empty;
            kbfJob.Domain = job.Domain ?? string.Empty;
            kbfJob.Time = job.ReadTime;
            kbfJob.PagesMono = job.PagesMono;
            kbfJob.PagesColor = job.PagesColor;
            kbfJob.Paper = job.Paper;
            kbfJob.ToshibaType = job.ToshibaType;
            kbfJob.ToshibaStatus = job.ToshibaStatus;
            kbfJob.Sets = job.Sets;
            kbfJob.IntentionPagesMono = job.PagesMono;
            kbfJob.IntentionPagesColor = job.PagesColor;
            kbfJob.IntentionSets = job.Sets;
            kbfJob.Duplex = job.Duplex;
            fileKbf.AddJob(kbfJob);
        }
    }
}
