/*
 * Turns the text of a Samsung job-list reply into File_KBF job records and queues them on the
 * server channel. Lines already seen for the printer are skipped. Two Execute overloads handle two
 * reply formats: object lines containing "user:" and PJL lines containing "USERNAME=". Both split
 * the reply on newlines and check each candidate raw line against a per-printer history before
 * parsing. They build Job_Samsung objects, classify them with GetTypeJob and pass them through
 * WriteJob into one File_KBF. The history is Serialization's LastsJobsList dictionary, filled from
 * .bin files only while it is null and saved after every new line, with all access under
 * Billing_Samsung.ManipulatingLastJobs.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVDEFEN.MFPM.Billing.Samsung
{
    public class Parser
    {
        Printer _printer;
        Trace _trace;

        Serialization _serialization;

        /// <summary>
        /// Each printer's history holds at most 1100 raw lines; the oldest are dropped first.
        /// </summary>
        int MaxJobsToStorage = 1100;

        public Parser(Printer printer, Trace trace)
        {
            // The constructor and LoadLastJobsList take the same lock object; C# lock is reentrant
            // on one thread, so the nested lock does not block.
            lock (Billing_Samsung.ManipulatingLastJobs)
            {
                _printer = printer;
                _trace = trace;

                _serialization = Serialization.GetInstance();
                LoadLastJobsList();
            }
        }

        private void LoadLastJobsList()
        {
            lock (Billing_Samsung.ManipulatingLastJobs)
            {
                var settings = Settings_MFPM.Instance;

                // Once the dictionary exists it is reused, so the .bin files are read only by a
                // Parser that finds it still null.
                if (_serialization.LastsJobsList != null)
                    return;

                _serialization.LastsJobsList = new Dictionary<string, List<string>>();
                // Each .bin file yields one printer identification and its list of lines. A
                // missing folder throws, and two files with the same identification make
                // Dictionary.Add throw; either exception leaves the constructor.
                var myFiles = System.IO.Directory.GetFiles(settings.Printer_Samsung.LastJobsListFolder, "*.bin");

                foreach (var file in myFiles)
                {
                    List<string> lines = null;
                    string identification = string.Empty;

                    _serialization.DeSerialize(file, out lines, out identification);
                    _serialization.LastsJobsList.Add(identification, lines);
                }
            }
        }

        /// <summary>
        /// Checks and records in one call: a line not seen before is added to the history and saved
        /// before it is parsed. A line that then fails to parse counts as a duplicate on later
        /// runs.
        /// </summary>
        internal bool IsDuplicated(string line)
        {
            if (ExistJobInList(_printer.Identification, line))
                return true;

            UpdateLastJobsList(_printer.Identification, line);

            return false;
        }

        private bool ExistJobInList(string printerIdentification, string line)
        {
            lock (Billing_Samsung.ManipulatingLastJobs)
            {
                // Without an identification there is no history: every line counts as new, and
                // UpdateLastJobsList stores nothing on the same test.
                if (String.IsNullOrEmpty(printerIdentification))
                    return false;

                if (!_serialization.LastsJobsList.ContainsKey(printerIdentification))
                    return false;

                List<string> list = _serialization.LastsJobsList[printerIdentification];

                foreach (var item in list)
                {
                    // Exact, case-sensitive comparison of the raw reply line, including any
                    // carriage return left by splitting only on '\n'.
                    if (item == line)
                        return true;
                }

                return false;
            }   
        }

        private void UpdateLastJobsList(string printerIdentification, string line)
        {
            lock (Billing_Samsung.ManipulatingLastJobs)
            {
                var settings = Settings_MFPM.Instance;

                if (String.IsNullOrEmpty(printerIdentification))
                    return;

                if (!_serialization.LastsJobsList.ContainsKey(printerIdentification))
                {
                    List<string> newList = new List<string>();
                    _serialization.LastsJobsList.Add(printerIdentification, newList);
                }

                List<string> currentList = _serialization.LastsJobsList[printerIdentification];

                currentList.Add(line);

                // At 1100 entries, adding one makes 1101, and RemoveAt(0) drops the oldest to
                // bring it back to 1100.
                if (currentList.Count > MaxJobsToStorage)
                    currentList.RemoveAt(0);

                _serialization.LastsJobsList[printerIdentification] = currentList;

                // The whole list is rewritten to LastJobsListFolder\identification.bin on every
                // new line; these are the files LoadLastJobsList reads back.
                string fullpath = settings.Printer_Samsung.LastJobsListFolder + "\\" + printerIdentification + ".bin";

                _serialization.Serialize(fullpath, currentList);
            }
        }

        /// <summary>
        /// Parses replies where each job is one object line containing "user:" in any case; lines
        /// without it are ignored.
        /// </summary>
        public void Execute(string packet, string model = "default")
        {
            if (String.IsNullOrEmpty(packet))
                return;

            // Quebrar a resposta em linhas
            var lines = packet.Split('\n').ToList();

            var linesWithPakageDelimiter = new List<string>();

            foreach (var line in lines)
            {
                try
                {
                    if (line.IndexOf("USER:",StringComparison.InvariantCultureIgnoreCase) > -1)
                        linesWithPakageDelimiter.Add(line);
                }
                catch
                { }
            }

            // Lista final de Jobs
            List<Job_Base> list = new List<Job_Base>();

            // Tratar e formatar todas as linhas
            foreach (string _line in linesWithPakageDelimiter)
            {
                // Se não for duplicada, então adicione à lista
                if (IsDuplicated(_line))
                {
                    _trace.Write("ignorando, duplicado: " + _line);
                    continue;
                }
                else
                {
                    string tmpLine = null;
                    
                    try{
                
                    // Drops the first character and everything from the last '}' on, then removes
                    // double quotes. The comma before each known key becomes a semicolon, so
                    // commas inside values such as the title survive the split on ';'.
                    tmpLine = _line.Substring(1, _line.LastIndexOf("}") - 1);
                    tmpLine = tmpLine.Trim().Replace("\"", "");
                    tmpLine = tmpLine.Replace(", status:", "; status:");
                    tmpLine = tmpLine.Replace(", user:", "; user:");
                    tmpLine = tmpLine.Replace(", date:", "; date:");
                    tmpLine = tmpLine.Replace(", paperSize:", "; paperSize:");
                    tmpLine = tmpLine.Replace(", pageCount:", "; pageCount:");

                    // Fields are read by position: v[0] title, v[2] user, v[3] date, v[5] page
                    // count. Each value is the text after the field's first colon; a reply with
                    // fewer than six fields throws and the job is skipped.
                    string[] v = tmpLine.Split(';');

                    // Instanciar um Job SAMSUNG
                    var jobx = new Job_Samsung();

                    string usuario = v[2].Substring(v[2].IndexOf(":") + 1).Trim();
                    string titulo = v[0].Substring(v[0].IndexOf(":") + 1).Trim();
                    // dia is 10 characters starting two after the colon, and hora is everything
                    // from 13 after it plus ":00". For example, " date: 2019-03-05 14:22" gives
                    // "2019-03-05" and "14:22:00".
                    string dia = v[3].Substring(v[3].IndexOf(":") + 2, 10);
                    string hora = v[3].Substring(v[3].IndexOf(":") + 13) + ":00";
                    string paginas = v[5].Substring(v[5].IndexOf(":") + 1);

                    jobx.Title = titulo;
                    jobx.User = usuario;
                    jobx.Sets = 1;
                    jobx.IntentionSets = 1;
                    jobx.ToshibaStatus = 0;

                    // The color or mono fields are chosen by the printer's IsColor flag, not by
                    // the job.
                    if (_printer.IsColor)
                    {
                        jobx.PagesColor = Convert.ToInt32(paginas);
                        jobx.IntentionPagesColor = jobx.PagesColor;
                    }
                    else
                    {
                        jobx.PagesMono = Convert.ToInt32(paginas);
                        jobx.IntentionPagesMono = jobx.PagesMono;
                    }

                     _trace.Write("[ANTES OBTER O TIPO]");
                    _trace.Write("TYPE: " + jobx.Type.ToString());
                    _trace.Write("[/ANTES OBTER O TIPO]");
                    
                    // GetTypeJob reads only the title, so Title must be set before this call.
                    jobx.Type = GetTypeJob(jobx);
                    
                    _trace.Write("[DEPOIS OBTER O TIPO]");
                    _trace.Write("TYPE: " + jobx.Type.ToString());
                    _trace.Write("[/DEPOIS OBTER O TIPO]");

                    string dataHora = dia + " " + hora;
                    // ParseExact with the invariant culture accepts only this exact layout;
                    // anything else throws, and the catch below traces it and drops that job.
                    jobx.ReadTime = DateTime.ParseExact(dataHora, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                    list.Add(jobx);

                    }
                    catch (Exception e)
                    {
                        _trace.Write("Erro na linha: " + e.ToString());
                    }

                }
            }

            // All jobs from one reply go into one File_KBF and one AddTempFile call; nothing is
            // queued when every line was a duplicate or failed to parse.
            if (list.Count > 0)
            {
                _trace.Write("Jobs encontrados: " + list.Count.ToString());

                // Varrendo toda a lista, adicionando Jobs na máquina
                var file_kbf = new File_KBF();

                foreach (var item in list)
                    WriteJob(ref file_kbf, _printer, item);

                string returnCheck = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(file_kbf);

                _trace.Write("Jobs escritos em: " + returnCheck);
            }
            else
            {
                _trace.Write("Nenhum novo job");
            }
        }

        /// <summary>
        /// Title rules in order: exactly "COPYJOB" after trimming, case-sensitive, is a copy.
        /// Titles containing "server send job" or "scanned document" in any case, or "PC Scan" or
        /// "Scan to Server Confirmation" with exact case, are scans. Everything else is a print.
        /// </summary>
        private Enum_JobTypes GetTypeJob(Job_Base job)
        {
            if (job.Title.Trim() == "COPYJOB")
            {
                return Enum_JobTypes.Copy;
            }

            if (job.Title.ToLower().Contains("server send job") 
                || job.Title.ToLower().Contains("scanned document")
                || job.Title.Contains("PC Scan") || job.Title.Contains("Scan to Server Confirmation"))
            {
                return Enum_JobTypes.Scan;
            }

            return Enum_JobTypes.Print;
        }

        /// <summary>
        /// Parses the PJL job list, where only lines containing "USERNAME=" in any case are
        /// candidates.
        /// </summary>
        public void Execute(string packet)
        {
            if (String.IsNullOrEmpty(packet))
                return;

            // Quebrar a resposta em linhas
            var lines = packet.Split('\n').ToList();

            var linesWithPakageDelimiter = new List<string>();

            foreach (var line in lines)
            {
                try
                {
                    if (line.IndexOf("USERNAME=", StringComparison.InvariantCultureIgnoreCase) > -1)
                        linesWithPakageDelimiter.Add(line);
                }
                catch
                { }
            }

            // Lista final de Jobs
            List<Job_Base> list = new List<Job_Base>();

            // Tratar e formatar todas as linhas
            foreach (string _line in linesWithPakageDelimiter)
            {
                // Se não for duplicada, então adicione à lista
                if (IsDuplicated(_line))
                {
                    _trace.Write("ignorando, duplicado: " + _line);
                    continue;
                }
                else
                {

                    try
                    {
                        int startPosition = 0;
                        int length = 0;

                        var jobx = new Job_Samsung();

                        // Each value runs from just past its key to the start of the next key
                        // named here. The pairs are USERNAME= to JOBNAME=, JOBNAME= to DUPLEX=,
                        // DATE= to TIME=, TIME= to PAGE=, and PAGE= to PAPER=. In USERNAME="u1"
                        // JOBNAME=..., the slice "u1" with its trailing space is trimmed and
                        // unquoted to u1. A missing end key makes IndexOf return -1 and Substring
                        // throw, and that job is skipped.
                        startPosition = _line.IndexOf("USERNAME=", StringComparison.InvariantCultureIgnoreCase) + "USERNAME=".Length;
                        length = _line.IndexOf("JOBNAME=", StringComparison.InvariantCultureIgnoreCase);
                        string usuario = _line.Substring(startPosition, length - startPosition).Trim().Replace("\"", "");

                        startPosition = _line.IndexOf("JOBNAME=", StringComparison.InvariantCultureIgnoreCase) + "JOBNAME=".Length;
                        length = _line.IndexOf("DUPLEX=", StringComparison.InvariantCultureIgnoreCase);
                        string titulo = _line.Substring(startPosition, length - startPosition).Trim().Replace("\"", "");

                        startPosition = _line.IndexOf("DATE=", StringComparison.InvariantCultureIgnoreCase) + "DATE=".Length;
                        length = _line.IndexOf("TIME=", StringComparison.InvariantCultureIgnoreCase);
                        // dia and hora are used as they come, with no seconds added, so together
                        // they must read yyyy-MM-dd HH:mm:ss for the ParseExact below.
                        string dia = _line.Substring(startPosition, length - startPosition).Trim().Replace("\"", "");

                        startPosition = _line.IndexOf("TIME=", StringComparison.InvariantCultureIgnoreCase) + "TIME=".Length;
                        length = _line.IndexOf("PAGE=", StringComparison.InvariantCultureIgnoreCase);
                        string hora = _line.Substring(startPosition, length - startPosition).Trim().Replace("\"", "");

                        startPosition = _line.IndexOf("PAGE=", StringComparison.InvariantCultureIgnoreCase) + "PAGE=".Length;
                        length = _line.IndexOf("PAPER=", StringComparison.InvariantCultureIgnoreCase);
                        string paginas = _line.Substring(startPosition, length - startPosition).Trim().Replace("\"", "");

                        jobx.Title = titulo;
                        jobx.User = usuario;
                        // Unlike the other overload, ToshibaStatus is not set here and keeps
                        // Job_Samsung's default.
                        jobx.Sets = 1;
                        jobx.IntentionSets = 1;

                        _trace.Write("[ANTES OBTER O TIPO]");
                         _trace.Write("TYPE: " + jobx.Type.ToString());
                        _trace.Write("[/ANTES OBTER O TIPO]");

                        jobx.Type = GetTypeJob(jobx);
                        
                        _trace.Write("[DEPOIS OBTER O TIPO]");
                        _trace.Write("TYPE: " + jobx.Type.ToString());
                        _trace.Write("[/DEPOIS OBTER O TIPO]");

                        if (_printer.IsColor)
                        {
                            jobx.PagesColor = Convert.ToInt32(paginas);
                            jobx.IntentionPagesColor = jobx.PagesColor;
                        }
                        else
                        {
                            jobx.PagesMono = Convert.ToInt32(paginas);
                            jobx.IntentionPagesMono = jobx.PagesMono;
                        }

                        string dataHora = dia + " " + hora;
                        jobx.ReadTime = DateTime.ParseExact(dataHora, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                        list.Add(jobx);

                    }
                    catch (Exception e)
                    {
                        _trace.Write("Erro na linha: " + e.ToString());
                    }
                }
            }

            if (list.Count > 0)
            {
                _trace.Write("Jobs encontrados: " + list.Count.ToString());

                // Varrendo toda a lista, adicionando Jobs na máquina
                var file_kbf = new File_KBF();

                foreach (var item in list)
                    WriteJob(ref file_kbf, _printer, item);

                string returnCheck = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(file_kbf);

                _trace.Write("Jobs escritos em: " + returnCheck);
            }
            else
            {
                _trace.Write("Nenhum novo job");
            }
        }

        /// <summary>
        /// Copies every job field into a new File_KBF.Job for the printer's serial number and adds
        /// it to the given file. The job's own Type is kept, and IsSAP is always false.
        /// </summary>
        public void WriteJob(ref File_KBF fileKBF, Printer printer, Job_Base job)
        {
            var kbfJob = new File_KBF.Job(printer.SerialNumber);

            kbfJob.Type = job.Type;
                      
            kbfJob.User = job.User;
            kbfJob.Title = job.Title;
            kbfJob.Time = job.ReadTime;

            kbfJob.PagesMono = job.PagesMono;
            kbfJob.PagesColor = job.PagesColor;

            kbfJob.Paper = job.Paper;
            kbfJob.Domain = job.Domain;

            kbfJob.ToshibaType = job.ToshibaType;
            kbfJob.ToshibaStatus = job.ToshibaStatus;

            kbfJob.Sets = job.Sets;

            kbfJob.IntentionPagesColor = job.IntentionPagesColor;
            kbfJob.IntentionPagesMono = job.IntentionPagesMono;
            kbfJob.IntentionSets = job.IntentionSets;

            kbfJob.Duplex = job.Duplex;
            kbfJob.IsSAP = false;

            fileKBF.AddJob(kbfJob);
        }
    }
}
