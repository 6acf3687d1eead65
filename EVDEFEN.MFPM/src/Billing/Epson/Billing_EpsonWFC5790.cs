/*
 * Collects billing jobs from a printer's HTTPS job-history page and sends the qualifying ones to
 * the configured protocol client as one temporary file. StartCollect loads the last billed
 * timestamp for the printer's serial from an XML log, parses the page's inputs row by row, and
 * keeps only successful non-scan rows completed after that timestamp. After a successful hand-off,
 * it stores the newest completion time found on the page in the log for the next run.
 */
using HtmlAgilityPack;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace EVDEFEN.MFPM.Billing.Epson
{
    public class Billing_EpsonWFC5790 : BillingBase
    {
        private string _html;
        private Printer _printer;
        private Trace _trace;

        private string logBilhetagemFolder { get; set; }
        private string logBilhetagemPath { get; set; }

        public Billing_EpsonWFC5790(Trace trace, Printer printer)
        {
            _printer = printer;
            _trace = trace;
            logBilhetagemFolder = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Epson", _printer.ModelName.Trim());
            logBilhetagemPath = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Epson", _printer.ModelName.Trim(), "LogBilhetagem.xml");
        }

        public void StartCollect()
        {
            _trace.Write("[StartCollect]: WFC5790");
            ServicePointManager.ServerCertificateValidationCallback = AcceptAllCertifications;
            var url = "https://" + _printer.IpAddress + "/PRESENTATION/ADVANCED/INFO_JOBHISTORY/TOP";

            // Rows whose completion time is not later than this value are not billed.
            var lastDate = GetLastDaTeBilling();
            var uri = new Uri(url);
            var request = WebRequest.Create(uri);
            var response = request.GetResponse();
            var dataStream = response.GetResponseStream();
            StreamReader steamReader = new StreamReader(dataStream);
            var htmlDoc = new HtmlAgilityPack.HtmlDocument();
            var html = steamReader.ReadToEnd();
            _trace.Write("[HTML]");
            _trace.Write(html);
            _trace.Write("[/HTML]");
            htmlDoc.LoadHtml(html);
            // The page lists one input per field; fields of one row arrive together and the SENDNO
            // input marks the end of that row.
            var list = htmlDoc.DocumentNode.SelectNodes("//div/div/input");
            File_KBF kbf = new File_KBF();
            File_KBF.Job job = new File_KBF.Job(_printer.SerialNumber);
            // The maximum completion time over every row on the page, billed or not, which is
            // saved as the new watermark.
            DateTime lastDateAux = DateTime.MinValue;
            _trace.Write("Obtendo dados de bilhetagem...");
            foreach (HtmlNode node in list)
            {
                var id = node.GetAttributeValue("id", "");
                var value = node.GetAttributeValue("value", "");
                // Uses the part after the first underscore as the field name, e.g. "x_TYPE"
                // selects TYPE; the id needs at least one underscore or this index throws.
                id = id.Split('_')[1];
                switch (id)
                {
                    case "TYPE":
                        job.Type = GetJobTypes(value);
                        break;
                    case "FROM":
                        job.User = value;
                        break;
                    case "RESULT":
                        try
                        {
                            if (value == "OK")
                            {
                                job.ToshibaStatus = Enum_BillingJobToshibaStatus.Welldone;
                            }
                            else
                            {
                                job.ToshibaStatus = Enum_BillingJobToshibaStatus.ErrorEPSON;
                            }
                        }
                        catch
                        {
                        }
                        break;
                    case "COMPLETED":
                        try
                        {
                            // Dots become dashes and ":00" is appended, turning "YYYY.MM.DD hh:mm"
                            // into "YYYY-MM-DD hh:mm:00" for a current-culture parse; a parse
                            // failure leaves Time and the page maximum unchanged.
                            job.Time = Convert.ToDateTime(value.Replace('.', '-') + ":00");
                            if (lastDateAux < job.Time)
                            {
                                lastDateAux = job.Time;
                            }
                        }
                        catch
                        {

                        }

                        break;
                    case "PAGES":
                        try
                        {
                            // "3/5" keeps only "5", the part after the slash; a value that does
                            // not convert counts as 0 pages, and each job is one set.
                            if (value.Contains("/"))
                            {
                                value = value.Split('/')[1];
                            }
                            job.PagesMono = Convert.ToInt32(value);
                        }
                        catch
                        {
                            job.PagesMono = 0;
                        }
                        job.Sets = 1;
                        break;
                    case "SENDNO":
                        // Adds the row only if its result was OK, its type is not Scan and it
                        // finished after the watermark; then starts a new job so the next row's
                        // fields do not mix into this one.
                        if (job.ToshibaStatus == Enum_BillingJobToshibaStatus.Welldone && job.Type != Enum_JobTypes.Scan)
                        {
                            if (job.Time > lastDate)
                            {
                                kbf.AddJob(job);
                            }
                        }
                        job = new File_KBF.Job(_printer.SerialNumber);
                        break;
                    case "FILENAME":
                        job.Title = value;
                        break;
                }
            }
            _trace.Write("Coleta de dados finalizada...");
            var ret = "";
            if (kbf.JobsList.Count > 0)
            {
                _trace.Write("Gerando KBF....");
                ret = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(kbf, false, _trace);
                _trace.Write("KBF gerado...");
            }
            // An empty reply or either listed marker leaves the watermark where it was, so the
            // same rows are filtered again next time.
            if (ret != "" && ret != "Sem jobs na lista" && ret != "" && ret != "hasSended")
            {
                if (!Directory.Exists(logBilhetagemFolder))
                {
                    Directory.CreateDirectory(logBilhetagemFolder);
                }
                // Save updates this serial's existing entry rather than adding a duplicate.
                var log = new Generic.BillingDataLog() { Date = lastDateAux, SerialNumber = _printer.SerialNumber };
                var xmlLog = new Generic.BillingLog();
                xmlLog.Save(log, Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));
            }
            _trace.Write("[/StartCollect]");
        }

        /// <summary>
        /// "Copiar" maps to Copy and the two print labels map to print; every other trimmed label
        /// falls through to Scan, which the collector never bills.
        /// </summary>
        private Enum_JobTypes GetJobTypes(string value)
        {
            switch (value.Trim())
            {
                case "Copiar":
                    {
                        return Enum_JobTypes.Copy;
                    }
                case "Impr. a partir de disp.":
                case "Tarefa confidencial":
                    {
                        return Enum_JobTypes.print;
                    }
            }
            return Enum_JobTypes.Scan;
        }

        private DateTime GetLastDaTeBilling()
        {
            DateTime lastDate = Convert.ToDateTime("01/01/2001 00:00:01");

            var xmlLog = new Generic.BillingLog();
            xmlLog.Load(Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));
            if (xmlLog.BillingDataLogs.Count > 0)
            {
                // Throws if two entries share this serial; Save writes at most one per serial, so
                // files it produced pass.
                var log = xmlLog.BillingDataLogs.Where(c => c.SerialNumber == _printer.SerialNumber).
                    SingleOrDefault();
                if (log != null)
                {
                    return log.Date;
                }
            }
            return lastDate;
        }

        private bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }
    }
}
