using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.PrintJob;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace EVDEFEN.MFPM.Billing.Ricoh.Parser
{
    /// <summary>
    /// Reads the jobs out of the Ricoh web pages: the job history table (one row per job: number,
    /// function, user, document, "yyyy/MM/dd HH:mm", pages) and the fax journal CSV (number,
    /// "yyyy/MM/dd HH:mm", Reception|Transmission, remote party, user, pages, result). Pages come
    /// newest first; rows that do not start with a job number are skipped.
    /// </summary>
    public class ParserWebAficioMPC2500
    {
        private string _html;
        private string _ipAddress;
        private Trace _trace;

        public ParserWebAficioMPC2500(string html, string ipAddress, Trace trace)
        {
            _html = html ?? string.Empty;
            _ipAddress = ipAddress;
            _trace = trace;
        }

        /// <summary>
        /// Copy and scan jobs of the job history; print jobs are billed by SNMPMonitor.
        /// </summary>
        public List<Job_Ricoh> DoParserCopyJobs()
        {
            List<Job_Ricoh> jobs = new List<Job_Ricoh>();
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(_html);
            HtmlNodeCollection rows = doc.DocumentNode.SelectNodes("//tr[td]");
            if (rows == null)
                return jobs;

            foreach (HtmlNode row in rows)
            {
                HtmlNodeCollection cells = row.SelectNodes("td");
                int id;
                if (cells.Count < 6 || !int.TryParse(Text(cells[0]), out id))
                    continue;

                string function = Text(cells[1]).ToLower();
                Enum_JobTypes type = function.Contains("cop") ? Enum_JobTypes.Copy : function.Contains("scan") ? Enum_JobTypes.Scan : Enum_JobTypes.Unknown;
                if (type == Enum_JobTypes.Unknown)
                    continue;
                try
                {
                    jobs.Add(NewJob(id, type, Text(cells[2]), Text(cells[3]), Text(cells[4]), Text(cells[5])));
                }
                catch (Exception ex)
                {
                    _trace.Write("ParserWebAficioMPC2500 (" + _ipAddress + "): linha ignorada: " + row.InnerText + " (" + ex.Message + ")");
                }
            }
            return jobs;
        }

        /// <summary>
        /// Faxes of the journal that went through: received ones as Fax, sent ones as
        /// Retransmission.
        /// </summary>
        public List<Job_Ricoh> DoParserFaxJobs()
        {
            List<Job_Ricoh> jobs = new List<Job_Ricoh>();
            foreach (string line in _html.Replace("\r", "").Split('\n'))
            {
                string[] fields = line.Replace("\"", "").Split(',');
                int id;
                if (fields.Length < 7 || !int.TryParse(fields[0].Trim(), out id) || fields[6].Trim().ToUpper() != "OK")
                    continue;

                Enum_JobTypes type = fields[2].Trim().ToLower().StartsWith("trans") ? Enum_JobTypes.Retransmission : Enum_JobTypes.Fax;
                try
                {
                    jobs.Add(NewJob(id, type, fields[4].Trim(), fields[3].Trim(), fields[1].Trim(), fields[5].Trim()));
                }
                catch (Exception ex)
                {
                    _trace.Write("ParserWebAficioMPC2500 (" + _ipAddress + "): linha ignorada: " + line + " (" + ex.Message + ")");
                }
            }
            return jobs;
        }

        private static Job_Ricoh NewJob(int id, Enum_JobTypes type, string user, string title, string date, string pages)
        {
            Job_Ricoh job = new Job_Ricoh();
            job.Ricoh_SelectedJobID = id;
            job.Type = type;
            job.User = user;
            job.Title = title;
            job.Domain = string.Empty;
            job.ReadTime = DateTime.ParseExact(date, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
            job.Ricoh_TotalPages = Convert.ToInt32(pages);
            job.Ricoh_CreatedPages = job.Ricoh_TotalPages;
            job.Sets = 1;
            return job;
        }

        private static string Text(HtmlNode cell)
        {
            return HtmlEntity.DeEntitize(cell.InnerText).Trim();
        }
    }
}
