/*
 * Collects print and copy job records from a Kyocera printer's web interface and passes them on as
 * a KBF file. It also keeps, per printer serial number, the newest billed job time in an XML log.
 * StartCollect reads that saved time and fetches the job-log pages over HTTP through ReadHtml.
 * DoCollectJob turns each page into File_KBF.Job entries and calls GetJobDeailts for per-job page
 * counts; a job whose time is not after the saved time stops the parse of its page. UpdateLog
 * writes back the newest time seen, only after the KBF is handed to the protocol client, and the
 * static IsProcessing flag keeps one collection running at a time across all instances.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Class;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Text;
using System.Xml;

namespace EVDEFEN.MFPM.Billing.Kyocera
{
    public class Billing_KyoceraECOSYS_M3550idn
    {
        /// <summary>
        /// Last billed job time, filled by GetLastDataBilled. It defaults to the 2001 floor, so any
        /// real job time is later. The floor string reads the same whether the culture puts the day
        /// or the month first.
        /// </summary>
        private DateTime dataUltimaBilhetagem;

        /// <summary>
        /// Static, so every instance of this class shares it. StartCollect sets it on entry and
        /// clears it at the end, and callers read it to skip a run while another is in progress.
        /// </summary>
        public static bool IsProcessing { get; set; }

        /// <summary>
        /// Starts as Printer_Unknown and is replaced by the printer passed to StartCollect.
        /// </summary>
        private Printer _printer = new Printer_Unknown();
        private Trace _trace = null;
        /// <summary>
        /// Set from the printer IP address in StartCollect; ServerCertificateValidation compares
        /// request hosts against it.
        /// </summary>
        private Uri uri = null;

        private string logBilhetagemFolder = "";
        private string logBilhetagemPath = "";

        private Utils utils = new Utils();

        public Billing_KyoceraECOSYS_M3550idn(Trace trace)
        {
            this._trace = trace;
            Settings_MFPM settings = Settings_MFPM.Instance;
            // The passed trace is replaced by the instance TraceManager returns for the configured
            // trace folder, so all writes from this object go there.
            this._trace = TraceManager.GetInstance(settings.TraceFolder, "CODETESTE-Root-Collect_KBF");

            // Both paths are built while _printer is still the Printer_Unknown default, so they do
            // not depend on the printer later passed to StartCollect. UpdateLog saves into the
            // folder and the readers load the full path, and both name the same file.
            this.logBilhetagemFolder = System.IO.Path.Combine(Settings_MFPM.Instance.WorkFolder, "Kyocera", _printer.ModelName.Trim());
            this.logBilhetagemPath = System.IO.Path.Combine(Settings_MFPM.Instance.WorkFolder, "Kyocera", _printer.ModelName.Trim(), "LogBilhetagem.xml");

            this.dataUltimaBilhetagem = Convert.ToDateTime("01/01/2001 00:00:01");
        }

        /// <summary>
        /// This the flow that must be adopted
        /// 1. FIRST THING TO DO IS GET A LIST OF TASK FROM THE PRINTER AND THE START DATE IN WHICH WAS MADED THE RECORDS FIRST.
        /// 2. AFTER THAT WE LOOP IT TO SAVE IN THE RECORD THE DATE THAT WAS MADED.
        /// 3. MAKE THE .KBF FILE THAT CONTAINS THE RECORDS FROM PRINTING IN THE PRINTER
        /// 4. SAVE LOG IN THE LOG FILE CALLED LOGBILHETAGEM.XML, THE KBF FILE HAS THE SERIALNUMBER THAT IDENTIFIES THE PRINTER SPECIFIC.
        /// </summary>
        /// <param name="printer"></param>
        [System.Runtime.InteropServices.ComVisible(true)]
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public void StartCollect(Printer printer)
        {
            #region some variables
            int totalJob = 0;
            int jobID = 0;
            System.IO.Stream stream;
            DateTime novaDataBilhetagem = Convert.ToDateTime("01/01/2001 00:00:01");
            DateTime lastDataBilhetada;
            File_KBF file;
            #endregion

            // A call made while any instance is collecting only writes a trace line and returns.
            if (IsProcessing)
                _trace.Write("Não pode inicializar uma nova bilhetagem, existe outro processo em andamento...");
            else
            {
                _trace.Write("Iniciando a coleta dos dados da impressora: " + printer.IpAddress + " (" + printer.ModelName + ")");
                _printer = printer;
                // Stored before any request is sent, so the certificate callback has a host to
                // match.
                uri = new Uri("http://" + _printer.IpAddress);
                IsProcessing = true;

                _trace.Write("Tendo obter a última data bilhetada....");
                // Loads the saved time into dataUltimaBilhetagem. This call sits outside the try
                // block below, so an error reading the log file is not caught here.
                GetLastDataBilled();

                try
                {
                    _trace.Write("Lendo os dados de bilhetagem....");
                    // ServicePointManager holds this callback process-wide, and it is consulted
                    // only for HTTPS connections.
                    ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidation;

                    totalJob = GetTotalJob();
                    // Fixed page count: 16/10 = 1.6, Math.Round gives 2 and the string "2" parses
                    // to 2, so two job-log pages are read.
                    decimal allPages = decimal.Divide(new decimal(16), new decimal(10));
                    allPages = Math.Round(allPages);
                    int numberOfPages = int.Parse(allPages.ToString());
                    // Same saved time as GetLastDataBilled, read again and kept locally;
                    // DoCollectJob uses this value as its cut-off.
                    lastDataBilhetada = LoadLastDataBilling();

                    file = new File_KBF();
                    file.InitVariables();

                    // Starts at the floor, and DoCollectJob raises it to the newest job time after
                    // the cut-off. It stays at the floor when no new job is found.
                    novaDataBilhetagem = Convert.ToDateTime("01/01/2001 00:00:01");
                    file.SerialNumber = _printer.SerialNumber;

                    jobID = 0;
                    stream = null;
                    string logPath;
                    // Pages are requested from 2 down to 1 through arg3 and all parsed into the
                    // same file. jobID and the new date carry across pages by ref.
                    for (int i = numberOfPages; i > 0; i--)
                    {
                        string url = "http://" + _printer.IpAddress + "/job/JobSts_PrnJobLog_PrnJobs.htm?arg1=3&arg2=3&arg3=" + i.ToString() + "&arg7=1&arg7=1";

                        stream = ReadHtml(url);
                        file = DoCollectJob(file, ref novaDataBilhetagem, ref jobID, stream, lastDataBilhetada);
                    }

                    _trace.Write("Gerando KBF....");

                    // AddTempFile builds the KBF from the collected jobs and returns either a path
                    // or one of the status strings tested below.
                    logPath = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(file, false, _trace);

                    _trace.Write("KBF gerado...");
                    _trace.Write("Log gerado: " + logPath);
                    // The saved time moves only when AddTempFile returns something other than
                    // these three values. Otherwise the cut-off stays the same, and the same jobs
                    // are read again on the next run.
                    if (logPath != "Sem jobs na lista" && logPath != "" && logPath != "hasSended")
                        UpdateLog(novaDataBilhetagem);
                }
                catch (Exception ex)
                {
                    // A failure while reading, parsing or building the file is only traced.
                    // UpdateLog is then skipped, so the next run starts from the old cut-off.
                    _trace.Write(ex.Message);
                    _trace.Write(ex.StackTrace);
                }

                _trace.Write("Fim da coleta de dados...");
                _trace.Write("Liberando para a próxima coleta...");
                // Cleared after the catch, so a failed collection still frees the flag for the
                // next one.
                IsProcessing = false;
            }
        }

        /// <summary>
        /// Parses one job-log page line by line into jobs on fileKBF and returns that same object.
        /// A line with "Index =" flushes the previous job and starts a new one, and the other
        /// markers fill in the current job. A JobKey line triggers an immediate fetch of that job's
        /// detail page. The StreamReader disposes the stream on every exit path.
        /// </summary>
        private File_KBF DoCollectJob(File_KBF fileKBF, ref DateTime novaDataBilhetagem, ref int jobID, Stream stream, DateTime ultimaDataBilhetada)
        {
            File_KBF.Job job = null;

            using (StreamReader reader = new StreamReader(stream))
            {
                while (reader.Peek() > -1)
                {
                    string currentLine = reader.ReadLine();

                    //THIS IS A END SIGN
                    if (currentLine.Contains("var searchWord = decodeURIComponent(arrayToken[3]);"))
                    {
                        // The end-marker line flushes the pending job and returns without reading
                        // the rest of the page.
                        _trace.Write("Pacote recebido foi processado");
                        if (job != null)
                            fileKBF.AddJob(job);

                        return fileKBF;
                    }

                    if (currentLine.Contains("Index ="))
                    {
                        if (job != null)
                            fileKBF.AddJob(job);

                        job = new File_KBF.Job(_printer.SerialNumber);
                    }

                    //GET JOB ID TO FIND MORE INFORMATIONS IN ANOTHER HTML
                    if (currentLine.Contains("JobKey[Index]"))
                    {
                        // A nonzero key is used at the bottom of this same iteration, which
                        // fetches the details and resets the key to 0. A non-numeric value throws
                        // out to StartCollect.
                        jobID = Convert.ToInt32(utils.GetValueDoubleQuotes(currentLine));
                    }

                    if (currentLine.Contains("JobUsername[Index]"))
                    {
                        job.User = utils.GetValueDoubleQuotes(currentLine);
                    }

                    if (currentLine.Contains("JobUsername[Index]"))
                    {
                        job.User = utils.GetValueDoubleQuotes(currentLine);
                    }

                    if (currentLine.Contains("jobStatus = 1"))
                    {
                        // Status 1 maps to copy and 2 maps to print; any other status leaves Type
                        // unchanged.
                        job.Type = Enum_JobTypes.RLC_TYPE_COPY;
                    }
                    else if (currentLine.Contains("jobStatus = 2"))
                    {
                        job.Type = Enum_JobTypes.RLC_TYPE_PRINT;
                    }

                    if (currentLine.Contains("JobName[Index] =") && string.IsNullOrEmpty(job.Title))
                    {
                        // Only the first JobName line of a job sets its title.
                        job.Title = utils.GetValueDoubleQuotes(currentLine);
                    }

                    //CHECA O TEMPO
                    if (currentLine.Contains("JobTime") && !currentLine.Contains("= Array()"))
                    {
                        // Lines that declare the JobTime array are skipped; every other JobTime
                        // line carries one job's time.
                        System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                        string date = "";
                        DateTime currentDateJobBilling = Convert.ToDateTime("01/01/2001 00:00:01");

                        try
                        {
                            // The current year goes in front and seconds are appended, and the
                            // result is parsed with en-US rules. The quoted value must therefore
                            // hold the month, day and hour:minute after the year.
                            date = DateTime.Now.Year + "/" + utils.GetValueDoubleQuotes(currentLine) + ":00";
                            currentDateJobBilling = DateTime.Parse(date, provider);
                            job.Time = currentDateJobBilling;
                        }
                        catch (Exception e)
                        {
                            // On a parse failure the message goes to the console, not the trace.
                            // job.Time is left unset, and the floor date is used in the comparison
                            // below.
                            System.Console.WriteLine(e.Message);
                        }

                        // Only times after the cut-off count as new, and novaDataBilhetagem keeps
                        // the largest of them. Example: with a cut-off of 10:00 and jobs at 10:30
                        // then 10:15, it ends at 10:30.
                        if (ultimaDataBilhetada < currentDateJobBilling)
                        {
                            if (novaDataBilhetagem < currentDateJobBilling)
                                novaDataBilhetagem = currentDateJobBilling;
                        }
                        else
                        {
                            // The first time at or before the cut-off ends the page: the job in
                            // progress is not added and later lines are not read. After a failed
                            // parse this happens whenever the saved time is later than the floor.
                            break;
                        }
                    }

                    // Scrap site to find another attributs
                    if (jobID != 0)
                    {
                        // Detail page for the key just read; GetJobDeailts fills in the page
                        // counts on the current job.
                        string urlJobDetails = "http://" + _printer.IpAddress + "/job/JobSts_PrnJobLog_PrnJob_WklyDtl.htm?arg1=3&arg2=1&arg3=" + jobID.ToString() + "&arg4=1";
                        job = GetJobDeailts(job, urlJobDetails);
                        jobID = 0;
                    }

                }
            }

            return fileKBF;
        }

        /// <summary>
        /// Returns the Data text of the JobBilling entry whose SerialNumber matches the printer, or
        /// the 2001 floor when the file is missing. If several entries match, the last one wins.
        /// UpdateLog writes the text with ToString() in the current culture and this reads it back
        /// in the current culture, so both must run under the same culture.
        /// </summary>
        private DateTime LoadLastDataBilling()
        {
            DateTime lastDateBilhetada = Convert.ToDateTime("01/01/2001 00:00:01");

            if (File.Exists(logBilhetagemPath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(logBilhetagemPath);
                foreach (XmlElement ele in xmlDoc.GetElementsByTagName("JobBilling"))
                {
                    // An entry without a SerialNumber attribute gives a null node here, and
                    // reading Value throws.
                    if (ele.GetAttributeNode("SerialNumber").Value == _printer.SerialNumber)
                    {
                        XmlNode node = ele.GetElementsByTagName("Data")[0];
                        DateTime lastDataBilhetada = Convert.ToDateTime(node.InnerText);
                        lastDateBilhetada = lastDataBilhetada;
                    }
                }
            }
            else
            {
                _trace.Write("Não existe o arquivo, não tenta obter a última data em que foi bilhetada");
            }

            return lastDateBilhetada;
        }

        /// <summary>
        /// Writes the new time for this printer's serial into LogBilhetagem.xml. An existing entry
        /// is updated, and a missing entry is appended under the Billing root. A missing file is
        /// created with a single entry.
        /// </summary>
        private void UpdateLog(DateTime novaDataBilhetagem)
        {
            string time = DateTime.Now.ToString() + "\n";
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode node;
            if (File.Exists(logBilhetagemPath))
            {


                try
                {
                    xmlDoc.Load(logBilhetagemPath);

                    foreach (XmlElement ele in xmlDoc.GetElementsByTagName("JobBilling"))
                    {
                        if (ele.GetAttributeNode("SerialNumber").Value == _printer.SerialNumber)
                        {
                            ele.GetElementsByTagName("Data")[0].InnerText = novaDataBilhetagem.ToString(); ;
                            break;
                        }

                        // Reached only when no earlier entry matched: at the last JobBilling
                        // element, a new entry is added under the first Billing element. If the
                        // file has no JobBilling element at all, no entry is added.
                        if (ele == xmlDoc.GetElementsByTagName("JobBilling")[xmlDoc.GetElementsByTagName("JobBilling").Count - 1])
                        {
                            XmlNode billingNode = xmlDoc.GetElementsByTagName("Billing")[0];

                            node = xmlDoc.CreateElement("JobBilling");
                            XmlAttribute att = xmlDoc.CreateAttribute("SerialNumber");
                            att.Value = _printer.SerialNumber;
                            node.Attributes.Append(att);

                            billingNode.AppendChild(node);

                            XmlNode data = xmlDoc.CreateElement("Data");
                            data.InnerText = novaDataBilhetagem.ToString();
                            node.AppendChild(data);

                            xmlDoc.AppendChild(billingNode);
                        }
                    }

                    _trace.Write("[LOG'S BILLING]");
                    foreach (XmlElement ele in xmlDoc.GetElementsByTagName("JobBilling"))
                    {
                        _trace.Write(ele.InnerXml);
                    }
                    _trace.Write("[\\LOG'S BILLING]");

                }
                catch (Exception e)
                {
                    // The trace gets a fixed message without the exception text, and the save
                    // below still runs on whatever was loaded.
                    _trace.Write("[Para atualizar]: Ocorreu um erro ao tentar montar o  xml de log");
                }
            }
            else
            {
                try
                {
                    XmlNode news = xmlDoc.CreateElement("Billing");
                    node = xmlDoc.CreateElement("JobBilling");
                    XmlAttribute att = xmlDoc.CreateAttribute("SerialNumber");
                    att.Value = _printer.SerialNumber;
                    node.Attributes.Append(att);

                    news.AppendChild(node);

                    XmlNode data = xmlDoc.CreateElement("Data");
                    data.InnerText = novaDataBilhetagem.ToString();
                    node.AppendChild(data);

                    xmlDoc.AppendChild(news);
                }
                catch (Exception e)
                {
                    _trace.Write("[Novo arquivo xml]: Ocorreu um erro ao tentar montar o  xml de log");
                }
            }

            try
            {
                if (!Directory.Exists(logBilhetagemFolder))
                {
                    Directory.CreateDirectory(logBilhetagemFolder);
                }

                // A document with no nodes is not saved, so an existing file is left as it was.
                if (xmlDoc.HasChildNodes)
                {
                    // Same file as logBilhetagemPath.
                    xmlDoc.Save(Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));
                }

                _trace.Write("Gerou o arquivo de log");

            }
            catch (Exception e)
            {
                _trace.Write("Não foi possível gerar o arquivo de log");
            }
        }

        /// <summary>
        /// Reads a job's detail page and sets PagesMono from the JobDetail[6] line and Sets from
        /// the JobDetail[7] line. It changes the passed job in place and returns it, and a
        /// non-numeric value throws to the caller.
        /// </summary>
        private File_KBF.Job GetJobDeailts(File_KBF.Job job, string url)
        {
            System.IO.Stream stream = ReadHtml(url);

            using (StreamReader reader = new StreamReader(stream))
            {
                while (reader.Peek() > -1)
                {
                    string currentLine = reader.ReadLine();

                    if (currentLine.Contains("JobDetail[6]"))
                    {
                        job.PagesMono = Convert.ToInt32(utils.GetValueDoubleQuotes(currentLine));
                    }

                    if (currentLine.Contains("JobDetail[7]"))
                    {
                        string cores = utils.GetValueDoubleQuotes(currentLine);
                        job.Sets = Convert.ToInt32(cores);
                    }
                }
            }

            return job;
        }

        /// <summary>
        /// Sends a GET with browser-style headers and Host set to the printer address, and returns
        /// the open response stream. Callers wrap the stream in a StreamReader that closes it. HTTP
        /// error statuses surface as a WebException from GetResponse.
        /// </summary>
        private System.IO.Stream ReadHtml(string url)
        {
            var uri = new System.Uri(url);
            var req = (HttpWebRequest)WebRequest.Create(uri);

            req.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,image/webp,image/apng,*/*;q=0.8,application/signed-exchange;v=b3";
            req.Headers.Add("Accept-Encoding", "gzip, deflate");
            req.Headers.Add("Accept-Language", "pt-BR,pt;q=0.9,en-US;q=0.8,en;q=0.7");
            req.KeepAlive = true;
            req.Headers.Add("Cookie", "rtl=0");
            req.Host = this._printer.IpAddress;
            req.Headers.Add("If-None-Match", "/job/JobSts_PrnJobLog_PrnJobs.htm, Thu, 12 Sep 2019 13:40:44 GMT");
            req.Referer = "http://" + this._printer.IpAddress + "/startwlm/Start_Wlm.htm";
            req.Headers.Add("Upgrade-Insecure-Requests", "1");
            req.UserAgent = "Mozilla/5.0 (Windows NT 6.3; Win64; x64) AppleWebZenvirex/537.36 (KHTML, like Gecko) Chrome/76.0.3809.132 Safari/537.36";
            req.Method = "GET";

            var resp = req.GetResponse();
            System.IO.Stream stream = resp.GetResponseStream();

            return stream;
        }

        /// <summary>
        /// Same lookup as LoadLastDataBilling, but it stores the date in dataUltimaBilhetagem. It
        /// returns the loaded document, or an empty one when the file is missing.
        /// </summary>
        private XmlDocument GetLastDataBilled()
        {
            XmlDocument xmlDoc = new XmlDocument();

            if (File.Exists(logBilhetagemPath))
            {
                xmlDoc = new XmlDocument();
                xmlDoc.Load(logBilhetagemPath);
                foreach (XmlElement ele in xmlDoc.GetElementsByTagName("JobBilling"))
                {
                    if (ele.GetAttributeNode("SerialNumber").Value == _printer.SerialNumber)
                    {
                        XmlNode node = ele.GetElementsByTagName("Data")[0];
                        DateTime lastDataBilhetada = Convert.ToDateTime(node.InnerText);
                        dataUltimaBilhetagem = lastDataBilhetada;
                    }
                }
            }
            else
            {
                _trace.Write("Não existe o arquivo, não tenta obter a última data em que foi bilhetada");
            }

            return xmlDoc;
        }

        /// <summary>
        /// Accepts a server certificate only for an HttpWebRequest whose host equals the printer
        /// host in uri, whatever the SSL policy errors, and rejects all others.
        /// </summary>
        private bool ServerCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            HttpWebRequest request = sender as HttpWebRequest;

            if (request != null && request.Address.Host.Equals(uri.Host, StringComparison.OrdinalIgnoreCase))
                return true;

            return false;
        }

        /// <summary>
        /// Reads the first job-log page and returns the number on the "var totaljobcount" line. It
        /// returns 0 when the line is missing or its number cannot be read.
        /// </summary>
        private int GetTotalJob()
        {
            string url = "http://" + _printer.IpAddress + "/job/JobSts_PrnJobLog_PrnJobs.htm?arg1=3&arg2=3&arg3=1&arg7=1&arg7=1";
            Stream stream = ReadHtml(url);

            using (StreamReader reader = new StreamReader(stream))
            {


                while (reader.Peek() > -1)
                {
                    string line = reader.ReadLine();


                    if (line.Contains("var totaljobcount"))
                    {
                        try
                        {
                            int currentTotal = utils.GetValueDoubleOnlyNumber(line);
                            return currentTotal;
                        }
                        catch
                        {
                        }
                        break;
                    }
                }
            }

            return 0;
        }
    }
}
