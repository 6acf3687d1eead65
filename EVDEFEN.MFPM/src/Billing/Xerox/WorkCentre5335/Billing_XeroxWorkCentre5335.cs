/*
 * Collects job history from a Xerox WorkCentre 5335's web page and queues it as billing jobs.
 * StartCollect first reads the last billed time for this printer's serial number from
 * LogBilhetagem.xml (GetJobEndTime). It then downloads jbhist.htm and parses the jHst array,
 * keeping only entries newer than that time. The jobs are passed to the protocol client. When the
 * client accepts them, DoLogBilling stores the newest job time so the next run skips those jobs.
 * Both helpers read the log path fields that StartCollect sets, so StartCollect must assign them
 * before calling either helper.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml;

namespace EVDEFEN.MFPM.Billing.Xerox.WorkCentre5335
{
    public class Billing_XeroxWorkCentre5335
    {
        string _html;
        Printer _printer;
        Trace _trace;
        /// <summary>
        /// Both paths are set at the start of StartCollect and read by GetJobEndTime and
        /// DoLogBilling; they point to the same file under WorkFolder/Xerox/&lt;trimmed model
        /// name&gt;.
        /// </summary>
        string logBilhetagemPath;
        string logBilhetagemFolder;
        public Billing_XeroxWorkCentre5335(Trace trace, Printer printer)
        {
            _printer = printer;
            _trace = trace;
        }

        /// <summary>
        /// Runs one collection pass. Network or parse failures are only traced and leave jbHst
        /// null, so nothing is sent and the log is not touched.
        /// </summary>
        public void StartCollect()
        {
            var setXerox = Settings_MFPM.Instance.Printer_Xerox;
            _trace.Write("Inicia a coleta de dados na regra da impressora " + _printer.ModelName);
            _trace.Write("IP: " + _printer.IpAddress + " - SerialNumber: " + _printer.SerialNumber);

            logBilhetagemPath = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Xerox", _printer.ModelName.Trim(), "LogBilhetagem.xml");
            logBilhetagemFolder = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Xerox", _printer.ModelName.Trim());

            var file = new File_KBF();
            List<Object> jbHst = null;
            String url = "http://" + _printer.IpAddress + "/jbhist.htm";
            _trace.Write("Url a ser lida: " + url);
            // Must follow the path assignments above, because GetJobEndTime reads
            // logBilhetagemPath.
            var jobEndTime = GetJobEndTime();


            try
            {
                Uri uri = new Uri(url);
                WebRequest request = WebRequest.Create(uri);
                request.Method = "GET";
                request.UseDefaultCredentials = false;
                request.PreAuthenticate = true;
                // Sends the configured Xerox login and password with the request.
                request.Credentials = new NetworkCredential(setXerox.Login, setXerox.Password);

                WebResponse response = request.GetResponse();
                System.IO.Stream stream = response.GetResponseStream();

                using (StreamReader reader = new StreamReader(stream, Encoding.Default))
                {
                    // Scans line by line and stops at the first line containing the jHst marker;
                    // if no line has it, jbHst stays null and the "no jobs" branch runs.
                    while (reader.Peek() >= 0)
                    {
                        var lines = reader.ReadLine();
                        if(lines.Contains("var jHst="))
                        {
                            // Strips the assignment prefix and every semicolon, leaving a
                            // JSON-style array of arrays that JavaScriptSerializer can read.
                            lines = lines.Replace("var jHst=", "").Replace(";","");
                            jbHst = new List<Object>(new JavaScriptSerializer().Deserialize<List<Object[]>>(lines));
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _trace.Write("Não foi possível ler os dados de bilhetagem");
                _trace.Write(ex.StackTrace);
            }

            if (jbHst == null)
                _trace.Write("Não existe jobs na impressora");
            else 
            {
                // Indexed by element 2 of each history entry. Only index 1 maps to "Concluído", so
                // only that status counts as success.
                var statusTypes = new string[] {  "Desconhecido", "Concluído", "Aviso", "Erro", "Cancelado", "Cancelado", "Cancelado", "Desligar", "Suspenso" };
                // Indexed by element 3 of each entry. In the switch below, 2 becomes COPY, 3
                // becomes SCAN, 1 and 6 become PRINT, and 0, 4 and 5 become UNKNOWN.
                var workflowStepsTypes = new string[] { "-", "Imprimir", "Cópia", "Digitalização", "Recuperar da Pasta", "Fax", "Relatório" };
                // Tracks the newest job time seen in this pass. It starts at the stored time, so
                // if no job is newer, that time is saved back unchanged.
                var lastEndTime = jobEndTime;
                _trace.Write("[JOB]");
                _trace.Write("Ùltima data de Leitura: " + jobEndTime.ToString());
                foreach (var item in jbHst)
                {
                    File_KBF.Job job = new File_KBF.Job(_printer.SerialNumber);

                    try
                    {
                        // Element 7 holds the job end time as a string. A failed cast or date
                        // parse lands in the catch below and skips the entry.
                        job.Time = Convert.ToDateTime((string)((Object[])item)[7]);
                        // The loop stops at the first entry that is not newer than the stored
                        // time, and later entries are not read. Example: stored 10:00 and entries
                        // 10:30, 10:15, 09:50 give two jobs, lastEndTime 10:30, and a stop at
                        // 09:50.
                        if (jobEndTime >= job.Time)
                        {
                            _trace.Write("[Data Leitura Job]: " + job.Time.ToString());
                            _trace.Write("[/JOB]");
                            _trace.Write("Não possui novos jobs a serem processados");
                            break;
                        }
                        else
                        {
                            if (lastEndTime < job.Time)
                                lastEndTime = job.Time;
                        }
                           
                    }
                    catch 
                    {
                        // The entry is skipped without being added to the file.
                        _trace.Write("Não foi possível identificar a data, formato obtido na impressora foi: " + (string)((Object[])item)[7]);
                        _trace.Write("[/JOB]");
                        continue;
                    }
                    // Entry layout used here: 0 is the title, 1 the user, 2 the status index, 3
                    // the workflow step index and 4 the page count.
                    job.Title = (string)((Object[])item)[0];
                    job.User = (string)((Object[])item)[1];
                    if (statusTypes[(int)((Object[])item)[2]] == "Concluído")
                        job.ToshibaStatus = EVDEFEN.Commons.Core.EnumsControl.Enum_BillingJobToshibaStatus.Sucesso;
                    else
                        job.ToshibaStatus = EVDEFEN.Commons.Core.EnumsControl.Enum_BillingJobToshibaStatus.Fail;

                    switch (workflowStepsTypes[(int)((Object[])item)[3]])
                    {
                        case "Cópia":
                            job.Type = Enum_JobTypes.COPY;
                            break;

                        case "Digitalização":
                            job.Type = Enum_JobTypes.SCAN;
                            break;

                        case "Imprimir":
                        case "Relatório":
                            job.Type = Enum_JobTypes.PRINT;
                            break;

                        default:
                            job.Type = Enum_JobTypes.UNKNOWN;
                            break;
                    }

                    // Each history entry counts as one set. Only the mono page count is filled in.
                    job.Sets = 1;

                    // Every hyphen in the page field is replaced with 0, so a bare "-" gives 0
                    // pages.
                    job.PagesMono = Convert.ToInt32(((Object[])item)[4].ToString().Replace("-", "0"));

                    file.AddJob(job);
                    _trace.Write("[/JOB]");
                }

                // The log date is advanced only when the result is none of these three strings.
                // Any other result counts as accepted, and the stored time moves to lastEndTime.
                String result = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(file, false, _trace);
                if (result != "Sem jobs na lista" && result != "" && result != "hasSended")
                {
                    DoLogBilling(lastEndTime);
                }
             }
        }

        /// <summary>
        /// Returns the Data value of the JobBilling element whose SerialNumber attribute matches
        /// this printer. With no file or no match it returns DateTime.MinValue, so every dated job
        /// counts as new.
        /// </summary>
        private DateTime GetJobEndTime()
        {
            if (File.Exists(logBilhetagemPath))
            {
                XmlDocument xmlBilhetagem = new XmlDocument();
                xmlBilhetagem.Load(logBilhetagemPath);

                foreach (XmlElement itemXMLElement in xmlBilhetagem.GetElementsByTagName("JobBilling"))
                {
                    if (itemXMLElement.GetAttributeNode("SerialNumber").Value == _printer.SerialNumber)
                    {
                        XmlNode data = itemXMLElement.GetElementsByTagName("Data")[0];
                        return Convert.ToDateTime(data.InnerText);

                    }
                }
            }
            else
                _trace.Write("Não existe o arquivo, não tenta obter a última data em que foi bilhetada");

            return DateTime.MinValue;
        }

        /// <summary>
        /// Writes jobEndTime into the log entry for this printer's serial number, creating the file
        /// or the entry when needed, then saves it. It is called only after the protocol client
        /// accepts the jobs.
        /// </summary>
        private void DoLogBilling(DateTime jobEndTime)
        {
            XmlDocument logBilhetagem = new XmlDocument();


            if (File.Exists(logBilhetagemPath))
            {
                try
                {
                    logBilhetagem.Load(logBilhetagemPath);
                    foreach (XmlElement itemXMLElement in logBilhetagem.GetElementsByTagName("JobBilling"))
                    {
                        // An existing entry for this serial number is updated in place and the
                        // search ends.
                        if (itemXMLElement.GetAttributeNode("SerialNumber").Value == _printer.SerialNumber)
                        {
                            XmlNode data = itemXMLElement.GetElementsByTagName("Data")[0];
                            data.InnerText = jobEndTime.ToString();
                            break;
                        }
                        else if (itemXMLElement == (logBilhetagem.GetElementsByTagName("JobBilling"))[logBilhetagem.GetElementsByTagName("JobBilling").Count-1])
                        {
                            XmlNode billingNode = logBilhetagem.GetElementsByTagName("Billing")[0];
                            XmlNode jobLog = logBilhetagem.CreateElement("JobBilling");

                            XmlAttribute atributo = logBilhetagem.CreateAttribute("SerialNumber");
                            atributo.Value = _printer.SerialNumber;
                            jobLog.Attributes.Append(atributo);

                            billingNode.AppendChild(jobLog);

                            XmlNode data = logBilhetagem.CreateElement("Data");
                            data.InnerText = jobEndTime.ToString();
                            jobLog.AppendChild(data);

                            logBilhetagem.AppendChild(billingNode);

                        }
                    }
                    _trace.Write("[LOG'S BILLING]");
                    // Traces the contents of every JobBilling entry after the update.
                    foreach (XmlElement item in logBilhetagem.GetElementsByTagName("JobBilling"))
                    {
                        _trace.Write(item.InnerXml);
                    }
                    _trace.Write("[\\LOG'S BILLING]");
                }
                catch 
                {
                    _trace.Write("[Para atualizar]: Ocorreu um erro ao tentar montar o  xml de log");
                }
            }
            else
            {
                try
                {
                    // When no file exists yet, the document is built with a Billing root holding a
                    // single entry for this printer.
                    XmlNode billingNode = logBilhetagem.CreateElement("Billing");
                    XmlNode jobLog = logBilhetagem.CreateElement("JobBilling");

                    XmlAttribute atributo = logBilhetagem.CreateAttribute("SerialNumber");
                    atributo.Value = _printer.SerialNumber;
                    jobLog.Attributes.Append(atributo);

                    billingNode.AppendChild(jobLog);

                    XmlNode data = logBilhetagem.CreateElement("Data");
                    data.InnerText = jobEndTime.ToString();
                    jobLog.AppendChild(data);

                    logBilhetagem.AppendChild(billingNode);
                }
                catch
                {
                    _trace.Write("[Novo arquivo xml]: Ocorreu um erro ao tentar montar o  xml de log");
                }

            }

            try
            {
                // The folder is created first, because Save fails when the directory does not
                // exist.
                if(!Directory.Exists(logBilhetagemFolder))
                {
                    Directory.CreateDirectory(logBilhetagemFolder);
                }
                // Writes to the same location as logBilhetagemPath, which GetJobEndTime reads on
                // the next run.
                logBilhetagem.Save(Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));

                _trace.Write("Gerou o arquivo de log");
            }
            catch
            {
                _trace.Write("Não foi possível gerar o arquivo de log");
            }
        }
    }
}
