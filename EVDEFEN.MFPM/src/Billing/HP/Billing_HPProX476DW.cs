/*
 * Bills an HP printer's print and copy jobs. It first reads the last billed time for this
 * printer's serial number from a local XML log. It then downloads the printer's job log over HTTP
 * and turns each entry newer than that time into a KBF job. It hands the KBF file to the protocol
 * client side, and if the returned string is not a "nothing sent" marker, it writes the newest job
 * time back to the log. GetDominio, GetNomeUsuario and GetTitulo only split the raw user and
 * job-name strings into the job's fields.
 */
using System;
using System.Linq;
using System.Xml;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System.IO;
using EVDEFEN.MFPM.Billing;

namespace EVDEFEN.MFPM.Billing.HP
{
    /// <summary>
    /// Reads the printer's XML job log, bills entries newer than the last billed time kept in its
    /// own log file, and then advances that time. All entries are scanned on each run, so their
    /// order does not matter.
    /// </summary>
    public class Billing_HPProX476DW : BillingBase
    {
        /// <summary>
        /// HTML a ser retornado
        /// </summary>
        private string _html;
        /// <summary>
        /// Classe de trace
        /// </summary>
        private Trace _trace;
        /// <summary>
        /// Classe de controle da impressora
        /// </summary>
        private Printer _printer;

        /// <summary>
        /// Inicializar a classe 
        /// </summary>
        /// <param name="trace">Classe de Trace</param>
        /// <param name="printer">Classe de Controle da ipressora</param>
        public Billing_HPProX476DW(Trace trace, Printer printer)
        {
            _printer = printer;
            _trace = trace;
        }

        /// <summary>
        /// Dispara 
        /// </summary>
        public void StartCollect()
        {
            // Set only when the printer's XML cannot be loaded; it skips parsing, sending and the
            // log update, and the closing trace line is not written either.
            bool needFinalise = false;
            _trace.Write("Inicia a coleta de dados na regra da impressora HP Pro X476 DW");
            _trace.Write("IP: " + _printer.IpAddress + " - SerialNumber: " + _printer.SerialNumber);
            string urlXml = "http://" + _printer.IpAddress + "/DevMgmt/ProductLogsDyn.xml";
            XmlDocument xmlBilhetagem = new XmlDocument();

            // The folder is keyed by model name, not serial number, so printers of one model share
            // a log file that holds one JobBilling entry per serial number.
            string logBilhetagemFolder = Path.Combine(Settings_MFPM.Instance.WorkFolder, "HP", _printer.ModelName.Trim());
            string logBilhetagemPath = Path.Combine(Settings_MFPM.Instance.WorkFolder, "HP", _printer.ModelName.Trim(), "LogBilhetagem.xml");
            // Floor used when no log entry exists, so every dated entry counts as new. The literal
            // is parsed with the current culture, as are the log dates, which are also written
            // with the current culture, so reads and writes agree on one machine.
            string date = "01/01/2001 00:00:01";
            DateTime dataUltimaBilhetagem = Convert.ToDateTime(date);


            _trace.Write("Verifica se existe a a pasta de LOG da bilhetagem da HP na pasta temp do coletor");
            // A log that is present but cannot be read throws out of StartCollect here, since
            // there is no try block around it.
            if (File.Exists(logBilhetagemPath))
            {

                    xmlBilhetagem = new XmlDocument();
                    xmlBilhetagem.Load(logBilhetagemPath);

                    // Every entry is visited without a break, so if several entries carry this
                    // serial number, the last one read sets the floor.
                    foreach (XmlElement item in xmlBilhetagem.GetElementsByTagName("JobBilling"))
                    {

                        if (item.GetAttributeNode("SerialNumber").Value == _printer.SerialNumber)
                        {
                            // The Data text was written by DateTime.ToString in an earlier run; a
                            // value the current culture cannot parse throws out of StartCollect.
                            XmlNode node = item.GetElementsByTagName("Data")[0];
                            DateTime ultimaBilhetagem = Convert.ToDateTime(node.InnerText);
                            dataUltimaBilhetagem = ultimaBilhetagem;
                        }
                    }
                    
            }
            else
            {
                _trace.Write("Não existe o arquivo, não tenta obter a última data em que foi bilhetada");
            }
            _trace.Write("Tentando realizar a leitura do XML de logs de bilhetagem da impressora...");
            xmlBilhetagem = new XmlDocument();
            try
            {
                // Loading straight from the URL makes the HTTP request; any network or XML error
                // lands in the catch below.
                xmlBilhetagem.Load(urlXml);
            }
            catch (Exception err)
            {

                _trace.Write("Não foi possível ler o XML de logs de bilhetagem");
                _trace.Write("Detalhes do erro: ");
                _trace.Write(err.Message);
                needFinalise = true;
            }

            if (!needFinalise)
            {
                _trace.Write("Iniciando a leitra dos dados de bilhetagem....");
                File_KBF file_KBF = new File_KBF();
                // Holds the highest time among the entries billed in this run and starts at the
                // same floor; it is what gets written to the log after the send.
                DateTime ultimaDataBilhetagem = Convert.ToDateTime("01/01/2001 00:00:01");
                _trace.Write("Montando arquivo KBF...");
                // GetElementsByTagName matches the qualified name, so the printer's XML must use
                // exactly the "pldyn" prefix, and child lookups below likewise need the "dd"
                // prefix.
                foreach (XmlNode item in xmlBilhetagem.GetElementsByTagName("pldyn:JobEntry"))
                {
                    DateTime dataBilhetagem = Convert.ToDateTime("01/01/2001 00:00:01");
                    // trata a data


                    try
                    {
                        // Time arrives as date "T" time with fractional seconds, e.g.
                        // "2024-03-25T14:05:09.123" becomes "2024-03-25 14:05:09". If parsing
                        // fails, the time stays at the 2001 start, so that entry is skipped.
                        string data = item["dd:DriverJobDateTime"].InnerText.Replace("T", " ");

                        string[] arrData = data.Split(' ');
                        // With no fractional part, Split('.') returns the whole time, so
                        // "2024-03-25T14:05:09" still gives 14:05:09. A value with no "T" or space
                        // has no arrData[1] and lands in the catch.
                        string[] arrHora = arrData[1].Split('.');

                        string t = arrData[0] + " " + arrHora[0];
                        dataBilhetagem = Convert.ToDateTime(t);
                        _trace.Write("[Data Bilhegatem]: " + dataBilhetagem.ToString());

                    }
                    catch (Exception ex)
                    {
                        _trace.Write("Não foi possível obter a [Data Bilhegatem] do browser da impressora");
                    }

                    // Strict comparison: a job at exactly the recorded time is treated as already
                    // billed.
                    if (dataUltimaBilhetagem < dataBilhetagem)
                    {

                        // The maximum is raised before the job is built, so an entry that throws
                        // in the try block below still moves the time that is written to the log.
                        if (ultimaDataBilhetagem < dataBilhetagem)
                        {
                            ultimaDataBilhetagem = Convert.ToDateTime(dataBilhetagem);
                        }

                        try
                        {
                            // A new job is created for each entry, so fields left unset by a
                            // missing child element keep the defaults of File_KBF.Job.
                            File_KBF.Job Jobs = new File_KBF.Job(_printer.SerialNumber);
                            Jobs.Time = dataBilhetagem;
                            _trace.Write("job.Time: " + dataBilhetagem.ToString());

                            string driverJobName = "";
                            if (item["dd:DriverJobName"] != null)
                            {
                                driverJobName = item["dd:DriverJobName"].InnerText;
                            }
                            // Tipo do JOB                       

                            switch (driverJobName.Trim())
                            {
                                case "":
                                    Jobs.Type = Enum_JobTypes.Unknown;
                                    break;
                                case "Print":
                                    Jobs.Type = Enum_JobTypes.Print;
                                    break;
                                case "Copy":
                                    Jobs.Type = Enum_JobTypes.Copy;
                                    break;
                                default:
                                    Jobs.Type = Enum_JobTypes.Print;
                                    break;
                            }
                            _trace.Write("job.Type: " + Jobs.Type.ToString());


                            // Dominio
                            if (item["dd:DriverJobUserID"] != null)
                            {
                                Jobs.Domain = GetDominio(item["dd:DriverJobUserID"].InnerText);
                                _trace.Write("job.Domain: " + Jobs.Domain);
                            }


                            // Usuário
                            if (item["dd:DriverJobUserID"] != null)
                            {
                                Jobs.User = GetNomeUsuario(item["dd:DriverJobUserID"].InnerText);
                                _trace.Write("job.User: " + Jobs.User);
                            }

                            if (item["dd:DriverJobName"] != null)
                            {
                                // The title is built from the job name, not from an application
                                // field.
                                Jobs.Title = GetTitulo(item["dd:DriverJobName"].InnerText);
                                _trace.Write("job.Title: " + Jobs.Title);
                            }

                            // Páginas PB
                            if (item["dd:MonochromeImpressions"] != null)
                            {
                                // A count that is not an integer throws here; the catch below then
                                // drops the whole entry, although its time was already counted
                                // above.
                                Jobs.PagesMono = Convert.ToInt32(item["dd:MonochromeImpressions"].InnerText);
                                _trace.Write("job.PagesMono: " + Jobs.PagesMono.ToString());
                            }


                            // Páginas coloridas
                            if (item["dd:ColorImpressions"] != null)
                            {
                                Jobs.PagesColor = Convert.ToInt32(item["dd:ColorImpressions"].InnerText);
                                _trace.Write("job.PagesColor: " + Jobs.PagesColor.ToString());
                            }

                            // Quantidade de trabalhos
                            Jobs.Sets = 1;

                            // Each job is counted as one set.
                            Jobs.ToshibaType = Enum_BillingJobToshibaType.Others;
                            
                            _trace.Write("Adiciona o dado coletado na lista de jobs do KBF");
                            // Only jobs that reach this call are sent; every property assignment
                            // above must succeed first.
                            file_KBF.AddJob(Jobs);

                            

                        }
                        catch (Exception ex)
                        {
                            _trace.Write("Ocorreu um erro ao tentar coletar as informações do browser da impressora");
                            _trace.Write("Detalhes: ");
                            _trace.Write(ex.Message);
                            // A bad entry is skipped and the remaining entries are still sent.
                            continue;
                        }

                    }
                }

                _trace.Write("Gerando KBF....");
                // The returned string decides whether the log moves: only a result other than the
                // three markers below advances the stored time.
                string logSend = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(file_KBF, false, _trace);
                _trace.Write("KBF gerado...");
                _trace.Write("Log gerado: " + logSend);
                // Same markers as the Konica path: in these cases the log is not advanced.
                if (logSend != "Sem jobs na lista" && logSend != "" && logSend != "hasSended")
                {


                    string logTest = DateTime.Now + "\n";

                    XmlDocument document = new XmlDocument();
                    XmlNode element;

                    // The log is read again here rather than reusing the copy loaded at the start,
                    // so the stored entry is updated in place and other serial numbers' entries
                    // are kept.
                    if (File.Exists(logBilhetagemPath))
                    {
                        try
                        {
                            document.Load(logBilhetagemPath);
                            bool d = false;
                            foreach (XmlElement item in document.GetElementsByTagName("JobBilling"))
                            {
                                if (item.GetAttributeNode("SerialNumber").Value == _printer.SerialNumber)
                                {
                                    

                                    // Written without comparing it to the stored time. With jobs
                                    // sent, this is the newest sent time, which is always greater
                                    // than the stored floor.
                                    item.GetElementsByTagName("Data")[0].InnerText = ultimaDataBilhetagem.ToString();

                                    break;
                                }
                                // Reaching the last JobBilling without a serial match means this
                                // printer has no entry yet, so one is appended under the Billing
                                // root. If the file has no JobBilling elements at all, the loop
                                // body never runs and nothing is appended.
                                if (item == document.GetElementsByTagName("JobBilling")[document.GetElementsByTagName("JobBilling").Count - 1])
                                {
                                    XmlNode xmlNode = document.GetElementsByTagName("Billing")[0];


                                    element = document.CreateElement("JobBilling");
                                    XmlAttribute xmlAttribute = document.CreateAttribute("SerialNumber");
                                    xmlAttribute.Value = _printer.SerialNumber;
                                    element.Attributes.Append(xmlAttribute);

                                    xmlNode.AppendChild(element);

                                    XmlNode xmlNode1 = document.CreateElement("Data");
                                    xmlNode1.InnerText = ultimaDataBilhetagem.ToString();
                                    element.AppendChild(xmlNode1);

                                    document.AppendChild(xmlNode);
                                }
                            }

                            _trace.Write("[LOG'S BILLING]");

                            foreach (XmlElement item in document.GetElementsByTagName("JobBilling"))
                            {
                                _trace.Write(item.InnerXml);
                            }

                            _trace.Write("[\\LOG'S BILLING]");

                        }
                        catch (Exception )
                        {
                            _trace.Write("[Para atualizar]: Ocorreu um erro ao tentar montar o  xml de log");
                        }
                    }
                    else
                    {
                        try
                        {
                            // No log file yet: a new document is built with a Billing root holding
                            // a single entry for this serial number.
                            XmlNode xmlNode = document.CreateElement("Billing");

                            // cria um elemento
                            element = document.CreateElement("JobBilling");


                            XmlAttribute xmlAttribute = document.CreateAttribute("SerialNumber");
                            xmlAttribute.Value = _printer.SerialNumber;
                            element.Attributes.Append(xmlAttribute);

                            xmlNode.AppendChild(element);

                            XmlNode xmlNode1 = document.CreateElement("Data");
                            xmlNode1.InnerText = ultimaDataBilhetagem.ToString();
                            element.AppendChild(xmlNode1);

                            document.AppendChild(xmlNode);


                        }
                        catch (Exception ex)
                        {
                            _trace.Write("[Novo arquivo xml]: Ocorreu um erro ao tentar montar o  xml de log");
                        }
                    }

                        try
                        {
                            // The folder is created on the first run, before Save, which writes to
                            // the same path the log was read from.
                            if (!Directory.Exists(logBilhetagemFolder))
                            {
                                Directory.CreateDirectory(logBilhetagemFolder);
                            }
                            document.Save(Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));
                            _trace.Write("Gerou o arquivo de log");
                        }
                        catch (Exception ex)
                        {
                            _trace.Write("Não foi possível gerar o arquivo de log");
                        }

                    }
                _trace.Write("Fim da coleta de dados de bilhetagem da impressora HP");
                
            }
        }


        /// <summary>
        /// Obter o domínio
        /// </summary>
        /// <param name="driverJobName">Driver de Job</param>
        /// <returns></returns>
        private string GetDominio(string driverJobName)
        {
            // Only the first backslash-separated part is used. For example, "A\B\C" gives "A", and
            // a value without a backslash keeps this default.
            string result = "Sem dados";

            string[] arr = driverJobName.Split('\\');

            if (arr.Length > 1)
            {
                try
                {
                    result = arr[0];
                }
                catch (Exception) { }
            }

            return result;
        }

        /// <summary>
        /// Obtém o usuário
        /// </summary>
        /// <param name="driverJobName">Driver de Job</param>
        /// <returns></returns>
        private string GetNomeUsuario(string driverJobName)
        {
            // The second backslash-separated part is returned, so "A\B\C" gives "B". A value
            // without a backslash is returned unchanged.
            string result = driverJobName;

            string[] arr = driverJobName.Split('\\');

            if (arr.Length > 1)
            {
                try
                {
                    result = arr[1];
                }
                catch (Exception) { }
            }

            return result;
        }


        /// <summary>
        /// Obtém o Titulo do Job
        /// </summary>
        /// <param name="driverJobApplicationID">Aplicativo</param>
        /// <returns></returns>
        private string GetTitulo(string driverJobApplicationID)
        {
            // For a path, the last part containing a dot is kept: "C:\Docs\report.final.pdf" gives
            // "report.final.pdf". If no part has a dot, the result stays empty.
            string result = "";

            string[] arr = driverJobApplicationID.Split('\\');

            if (arr.Length > 1)
            {

                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i].Contains('.'))
                    {
                        result = arr[i];
                    }
                }
            }
            else
            {
                result = driverJobApplicationID;
            }


            // The text before the first dot is kept and its first letter is upper-cased. For
            // example, "report.final.pdf" becomes "Report", and ".hidden" becomes an empty title.
            // A name without a dot, such as "Print", is returned unchanged.
            arr = result.Split('.');
            if (arr.Length > 1)
            {
                result = arr[0];
                if (result.Length > 0)
                    result = char.ToUpper(result[0]) + result.Substring(1);
            }



            return result;
        }
    }
}
