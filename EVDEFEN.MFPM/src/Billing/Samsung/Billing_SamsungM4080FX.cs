/*
 * Collects completed jobs from a Samsung web job-list page and keeps only those submitted after a
 * time stored in a per-model text file. It turns the kept jobs into a File_KBF handed to the
 * server channel. Execute must run before WriteKBF on the same instance. Execute reads the stored
 * time, downloads the page, parses each line between the "communitydata" line and the first "];"
 * line into a DataBilingValues, and fills dataBilingValuesList. WriteKBF maps that list to
 * Job_Samsung records, writes them through WriteJob, and saves the first listed job's submit time
 * as the new stored time. Repeat filtering here rests only on that stored time, not on Parser's
 * history.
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
using System.IO;
using System.Linq;
using System.Net;

namespace EVDEFEN.MFPM.Billing.Samsung
{
    /// <summary>
    /// One job as parsed from a page line; a field whose key is absent from the line keeps its
    /// default (0, null or DateTime.MinValue).
    /// </summary>
    class DataBilingValues
    {
        public int jobNumber { get; set; }
        public string jobName { get; set; }
        public string jobStatus { get; set; }
        public string jobUser { get; set; }
        public DateTime jobSubmit { get; set; }
        public DateTime jobComplete { get; set; }
        public string jobPaperSize { get; set; }
        public int jobPaperCount { get; set; }
        public string jobType { get; set; }
    }

    public class Billing_SamsungM4080FX
    {
        private Printer _printer { get; set; }
        private Trace _trace { get; set; }
        private List<DataBilingValues> dataBilingValuesList { get; set; }

        private int MaxJobsToStorage = 1100;

        /// <summary>
        /// Both are set by Execute and read by WriteKBF. For a model name "M4080FX " the trimmed
        /// name gives Samsung_M4080FX.txt in the Samsung folder under the work folder.
        /// </summary>
        private string logBilhetagemPath = "";
        private string logBilhetagemFolder = "";

        private Serialization _serialization;

        public Billing_SamsungM4080FX(Printer printer, Trace trace)
        {
            _printer = printer;
            _trace = trace;
        }

        public bool Execute()
        {
            logBilhetagemFolder = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Samsung", _printer.ModelName.Trim());

            logBilhetagemPath = Path.Combine(Settings_MFPM.Instance.WorkFolder,
                                "Samsung", "Samsung_" + _printer.ModelName.Trim() + ".txt");
            // Fallback stored time when the file is missing or its text doesn't parse, so every
            // job submitted after it is taken.
            DateTime ultimoJob = Convert.ToDateTime("01/01/2001 00:00:01");

            _trace.Write(@"Obtendo a última data e hora bilhetada");

            if (File.Exists(logBilhetagemPath))
            {
                // The whole text is parsed with Convert.ToDateTime in the current culture.
                // WriteKBF wrote it with WriteLine in that culture's format, so reading it back
                // relies on the culture staying the same. The streams are closed on both the
                // success and the failure path.
                var fileStream = File.Open(logBilhetagemPath, FileMode.Open);
                var streamReader = new StreamReader(fileStream);
                try
                {
                    var ultimoJobTexto = streamReader.ReadToEnd();
                    ultimoJob = Convert.ToDateTime(ultimoJobTexto);
                    streamReader.Close();
                    fileStream.Close();
                }
                catch (Exception e)
                {
                    _trace.Write(@"Não possui bilhetagem");
                    streamReader.Close();
                    fileStream.Close();
                }
            }

            _trace.Write(@"Lendo a URL para coleta dos dados");

            string url = "http://"+_printer.IpAddress + "/sws.application/gnb/jobsListView.sws";

            Uri uri = new Uri(url);
            
            var request = WebRequest.Create(uri);
            // The 3000 ms timeout applies to getting the response; a timeout or HTTP error throws
            // out of Execute, and Billing_Samsung catches and traces it.
            request.Timeout = 3000;

            var response = request.GetResponse();
            var data = response.GetResponseStream();
            StreamReader reader = new StreamReader(data);
            try
            {
            bool jobSuccess = false;

            dataBilingValuesList = new List<DataBilingValues>();

            // Line-by-line state: jobSuccess turns on at the line containing "communitydata", and
            // that line itself is not parsed. Each later non-blank line is read as one job object,
            // and the first line containing "];" stops the read.
            while (!reader.EndOfStream)
            {
                string ln = reader.ReadLine();
                if (ln.Contains("communitydata"))
                {
                    _trace.Write(@"Encontrou dados de bilhetagem a serem coletados");
                    jobSuccess = true;
                                                   
                }else
                if (jobSuccess && ln.Trim()!="" )
                {
                    if (ln.Contains("];"))
                    {
                        jobSuccess = false;
                        break;
                    }

                    // Braces are dropped and double quotes become spaces, then the line is split
                    // on commas into "key: value" pieces that are trimmed one by one.
                    ln = ln.Replace("{", "");
                    ln = ln.Replace("}", "");
                    ln = ln.Replace('"', ' ');

                    string[] _lnSplited = ln.Split(',');

                    DataBilingValues dataBilingValues = new DataBilingValues();

                    bool verfDate = true;

                    foreach (string _strvalue in _lnSplited)
                    {
                        var lnValue = _strvalue.Trim();

                        // Keys are tested with Contains in this fixed order, so a piece is handled
                        // by the first key name it contains. Pieces matching no key are ignored.
                        if (lnValue.Contains("jobNumber"))
                        {
                            lnValue = lnValue.Replace("jobNumber: ", "");                   
                            dataBilingValues.jobNumber = Convert.ToInt32(lnValue);
                            
                        }else
                        if (lnValue.Contains("jobName"))
                        {                           
                            lnValue = lnValue.Replace("jobName: ", "");                           
                            dataBilingValues.jobName = lnValue;
                           
                        }else
                        if (lnValue.Contains("jobStatus"))
                        {                           
                            lnValue = lnValue.Replace("jobStatus: ", "");                          
                            dataBilingValues.jobStatus = lnValue;
                        }else
                        if (lnValue.Contains("jobUser") )
                        {                          
                            lnValue = lnValue.Replace("jobUser: ", "");                           
                            dataBilingValues.jobUser = lnValue;
                        }else
                        if (lnValue.Contains("jobSubmit"))
                        {                           
                            lnValue = lnValue.Replace("jobSubmit: ", "");

                            string[] lenDate = lnValue.Split(' ');

                            // Rebuilds the date from space-separated tokens 1, 2, 5 and 3. For
                            // tokens [a, b, c, d, e, f] the text becomes "b. c, f d" before
                            // Convert.ToDateTime. A value with fewer than six tokens throws and
                            // ends Execute.
                            lnValue = lenDate[1]+ ". " + lenDate[2] +", "+ lenDate[5] + " "+ lenDate[3];

                            dataBilingValues.jobSubmit = Convert.ToDateTime(lnValue);
                            // A job submitted at or before the stored time is dropped: break skips
                            // its remaining pieces and verfDate keeps it out of the list. Reading
                            // still goes on with the next line, so one old job doesn't end the
                            // scan.
                            if (ultimoJob >= dataBilingValues.jobSubmit)
                            {
                                verfDate = false;
                                break;
                            }                                        
                        }
                        else
                        if (lnValue.Contains("jobComplete"))
                        {
                           
                            lnValue = lnValue.Replace("jobComplete: ", "");
                            string[] lenDate = lnValue.Split(' ');
                            lnValue = lenDate[1] + ". " + lenDate[2] + ", " + lenDate[5] + " " + lenDate[3];
                            dataBilingValues.jobComplete = Convert.ToDateTime(lnValue);

                        }else
                        if (lnValue.Contains("jobPaperSize"))
                        {                           
                            lnValue = lnValue.Replace("jobPaperSize: ", "");
                            dataBilingValues.jobPaperSize = lnValue;
                        }else
                        if (lnValue.Contains("jobPaperCount"))
                        {
                            lnValue = lnValue.Replace("jobPaperCount: ", "");
                            dataBilingValues.jobPaperCount = Convert.ToInt32(lnValue);
                        }else
                        if (lnValue.Contains("jobType"))
                        {                           
                            lnValue = lnValue.Replace("jobType: ", "");
                            dataBilingValues.jobType = lnValue;
                        }else                      
                        {
                            
                        }


                    }
                    if (verfDate)
                    {
                        dataBilingValuesList.Add(dataBilingValues);
                    }
                     
                    
                }

            }
            // Frees the connection: a host keeps only two open to it, so the third pass would time out.
            response.Close();
            
            }
            finally
            {
                // Closing here covers the path where reading or parsing throws before the close
                // inside the try.
                reader.Close();
                response.Close();
            }

            if (dataBilingValuesList.Count > 0)
            {
                _trace.Write(@"Existem " + dataBilingValuesList.Count.ToString() + " trabalhos a serem coletados");
            }
            else
            {
                _trace.Write(@"Não possuem trabalhos a serem coletados ou a URL fornecida não pode ser localizada");
            }

          _trace.Write(@"Não possuem trabalhos a serem coletados ou a URL fornecida não pode ser localizada");
          return true;
        }

        /// <summary>
        /// Each entry of dataBilingValuesList becomes a Job_Samsung with one set. Its page count
        /// goes to the color or the mono fields by the printer's IsColor flag, not by anything in
        /// the job.
        /// </summary>
        public bool WriteKBF()
        {
            // Lista final de Jobs
            List<Job_Base> list = new List<Job_Base>();

            _trace.Write(@"Dados coletados com sucesso, inicializando o job do KBF");

            foreach (var itemJobSamsung in dataBilingValuesList)
            {
                
                var jobx = new Job_Samsung();
                jobx.Title = itemJobSamsung.jobName;
                jobx.User = itemJobSamsung.jobUser;
                jobx.Sets = 1;
                jobx.IntentionSets = 1;
                jobx.ToshibaStatus = 0;
                if (!_printer.IsColor)
                {
                    jobx.PagesMono = itemJobSamsung.jobPaperCount;
                    jobx.IntentionPagesMono = jobx.PagesMono;
                }
                else
                {
                    jobx.PagesColor = itemJobSamsung.jobPaperCount;
                    jobx.IntentionPagesColor = jobx.PagesColor;
                }

                // The billed time is the submit time; jobComplete is parsed but not carried into
                // the job.
                jobx.ReadTime = itemJobSamsung.jobSubmit;

                list.Add(jobx);
            }
        
            _trace.Write(@"Adicionando os KBFs na fila de JOB");

            // Varrendo toda a  lista, adicionando Jobs na máquina
            if (list.Count > 0)
            {
                _trace.Write(@"Jobs encontrados: " + list.Count.ToString());

                // All new jobs go into one File_KBF, queued with a single AddTempFile call; the
                // returned string is only traced.
                var file_kbf = new File_KBF();

                foreach (var item in list)
                    WriteJob(ref file_kbf, _printer, item);

                string returnCheck = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(file_kbf);

                _trace.Write(@"Jobs escritos em: " + returnCheck);
            }
            else
            {
                _trace.Write(@"Nenhum novo job");
            }

            // The stored time is the submit time of the first job in the list, whatever its place
            // in time. The next Execute keeps only jobs submitted strictly after it; with an empty
            // list the file is left unchanged.
            if (dataBilingValuesList.Count > 0)
            {
                _trace.Write(@"Gravando log de última bilhetagem");
                _trace.Write("[url]: " + logBilhetagemPath);

                if (File.Exists(logBilhetagemPath) == false)
                {
                    if (Directory.Exists(logBilhetagemFolder) == false)
                        Directory.CreateDirectory(logBilhetagemFolder);
                    File.Create(logBilhetagemPath).Dispose();

                    if (File.Exists(logBilhetagemPath) == false)
                    {
                        _trace.Write("Não foi possível criar o sguinte arquivo: " + logBilhetagemPath+"; verifique as permissões");
                    }
                }

                // StreamWriter with only a path overwrites the file, so it holds just this one
                // date line.
                StreamWriter escreve = new StreamWriter(logBilhetagemPath);
                escreve.WriteLine(dataBilingValuesList.First().jobSubmit);
                escreve.Close();
                _trace.Write(@"Bilhetagem realizada com sucesso!");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies a Job_Base into a File_KBF.Job for the printer's serial number and adds it to the
        /// given file. Unlike Parser.WriteJob, the type is always Print here, whatever the job's
        /// title.
        /// </summary>
        private void WriteJob(ref File_KBF fileKBF, Printer printer, Job_Base job)
        {
            var kbfJob = new File_KBF.Job(printer.SerialNumber);

            kbfJob.Type = Enum_JobTypes.Print;
                  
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
