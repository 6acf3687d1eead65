/*
 * Collects completed print jobs from a printer's job-history web page and hands the new ones to
 * the file protocol as a File_KBF. StartCollect points a WebBrowser at the printer's
 * /wcd/job_history.xml page and blocks in a message loop until DoExecuteHtml has handled the
 * loaded page. DoExecuteHtml first reads this serial number's last billed date from
 * LogBilhetagem.xml through GetLastDataBilled, then keeps only the jobs newer than that date.
 * CreateKBFFile sends those jobs. When the send returns a usable result, it writes the newest job
 * time back into the same XML log, so a later run starts from there.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.Service.Business.Toshiba;
using System.IO;
using EVDEFEN.MFPM.Billing;

namespace EVDEFEN.MFPM.Billing.Konica
{
    /// <summary>
    /// One instance does one collection. Process_CollectKonicaJobs keeps the instance in a static
    /// field and starts a new one only when IsProcessing reads false.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true),
    System.Security.Permissions.PermissionSet(
    System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public class Billing_KonicaMininoltaBizhubC258 : Form
    {
        /// <summary>
        /// DoExecuteHtml sets this to true when it starts and false on each of its exit paths.
        /// Until the page has loaded it keeps its default of false.
        /// </summary>
        private bool _isProcessing;
        public bool IsProcessing
        {
            get { return _isProcessing; }
            set { _isProcessing = value; }
        }

        /// <summary>
        /// Default printer until StartCollect assigns the real one. The constructor already reads
        /// this default's ModelName to build the log paths.
        /// </summary>
        private Printer _printer = new Printer_Unknown();
        private Trace _trace;
        private WebBrowser browser;

        /// <summary>
        /// DoExecuteHtml replaces this with a fresh Job for every table row, so it holds only the
        /// row being read.
        /// </summary>
        private File_KBF.Job Jobs;
        private Communication _communication = new Communication();
        private string logBilhetagemFolder = "";
        private string logBilhetagemPath = "";
        /// <summary>
        /// Cut-off for jobs to keep. It starts at 01/01/2001 00:00:01 and is overwritten from the
        /// XML log by GetLastDataBilled and CreateKBFFile.
        /// </summary>
        private DateTime dataUltimaBilhetagem;
        public Billing_KonicaMininoltaBizhubC258(Trace trace)
        {
            _trace = trace;

            try
            {
                // If creation fails, browser stays null and the error is only traced. The Navigate
                // call in StartCollect then fails inside its outer try and is traced there.
                browser = new WebBrowser();
            }
            catch (Exception ex)
            {
                _trace.Write("Não foi possível instanciar o WebBrowser Control");
                _trace.Write(ex.Message);
                _trace.Write(ex.StackTrace);
            }

            try
            {
                _trace.Write("Obtendo o caminho para criação da PASTA de bilhetagem na pasta temp");
                // Built from the ModelName of whatever _printer holds at construction, which is
                // the Printer_Unknown default. The path is fixed for the life of the instance and
                // does not follow the printer passed to StartCollect.
                logBilhetagemFolder = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Konica", _printer.ModelName.Trim());

                _trace.Write("[PAH]");
                _trace.Write(logBilhetagemFolder);
                _trace.Write("[/PAH]");
            }
            catch (Exception ex)
            {
                _trace.Write("Não foi possível gerar o comanho para gravação do log de bilhetagem");
                _trace.Write(ex.StackTrace);
            }
            try
            {
                _trace.Write("Obtendo o caminho para criação do ARTUIVO XML de bilhetagem na pasta temp");
                // Same folder plus LogBilhetagem.xml. CreateKBFFile saves to this same location by
                // combining logBilhetagemFolder with the file name.
                logBilhetagemPath = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Konica", _printer.ModelName.Trim(), "LogBilhetagem.xml");

                _trace.Write("[PAH]");
                _trace.Write(logBilhetagemPath);
                _trace.Write("[/PAH]");

            }
            catch (Exception ex)
            {
                _trace.Write("Não foi possível gerar o comanho para gravação do log de bilhetagem");
                _trace.Write(ex.StackTrace);
            }

            try
            {
                dataUltimaBilhetagem = Convert.ToDateTime("01/01/2001 00:00:01");
                _trace.Write("[dataUltimaBilhetagem]: " + dataUltimaBilhetagem.ToString());
            }
            catch (Exception ex)
            {

                _trace.Write("Não foi possível instanciar a variável dataUltimaBilhetagem");
                _trace.Write(ex.StackTrace);
            }
      
        }

        /// <summary>
        /// Start Collect
        /// </summary>
        /// <param name="printer">Printer</param>
        public void StartCollect(Printer printer)
        {
            // From here on, the serial number and IP used by the whole run come from this printer.
            _printer = printer;

            _trace.Write("INICIANDO O StartCollect");

            Jobs = new File_KBF.Job(_printer.SerialNumber);
            string url = "http://" + _printer.IpAddress + "/wcd/job_history.xml";

            try
            {
                _trace.Write("Inicializando a bilhetagem com o WebBrowser");
                browser.Navigate(url);
                // DocumentCompleted is delivered through the message loop that Application.Run
                // starts below on this thread, so attaching the handler after Navigate is still in
                // time.
                browser.DocumentCompleted += DoExecuteHtml;

                try
                {
                    // Pumps messages on this thread until DoExecuteHtml calls Application.Exit, so
                    // StartCollect returns only after the page has been handled.
                    Application.Run();

                }
                catch (Exception ex)
                {
                    _trace.Write("Não foi possível inicializar o Application.Run()");
                    _trace.Write(ex.Message);
                    _trace.Write(ex.StackTrace);
                }

            }
            catch (Exception ex)
            {
                _trace.Write("Nao foi possível iniciarlizar a bilhetagem com o WebBrowser");
                _trace.Write(ex.Message);
                _trace.Write(ex.StackTrace);
            }
        }

        /// <summary>
        /// Lê do log a última data bilhetada da impressora
        /// </summary>
        private XmlDocument GetLastDataBilled()
        {
            // The empty document is returned when the log is missing or cannot be read. The
            // method's effect that matters is setting dataUltimaBilhetagem to the Data text of the
            // JobBilling element whose SerialNumber attribute matches the printer. If several
            // elements match, the last one wins. With no match, the field keeps its value. Any
            // error, such as a JobBilling without that attribute or an unparsable date, is traced,
            // and the field keeps whatever it held when the error was raised.
            XmlDocument document = new XmlDocument();
            _trace.Write("Verificando se existe log de bilhetagem no camnho: " + logBilhetagemPath);

            if (File.Exists(logBilhetagemPath))
            {
                try
                {
                    document = new XmlDocument();
                    document.Load(logBilhetagemPath);

                    foreach (XmlElement item in document.GetElementsByTagName("JobBilling"))
                    {
                        _trace.Write("SerialNumber: " + _printer.SerialNumber);
                        _trace.Write("Verificar o serial");
                        if (item.GetAttributeNode("SerialNumber").Value == _printer.SerialNumber)
                        {
                            XmlNode node = item.GetElementsByTagName("Data")[0];

                            _trace.Write("Data encontrada no XML: " + node.InnerText);
                            DateTime ultimaBilhetagem = Convert.ToDateTime(node.InnerText);
                            dataUltimaBilhetagem = ultimaBilhetagem;
                        }
                    }

                }
                catch (Exception ex) {
                    _trace.Write("Não foi possível ler o log de bilhetagem da Konica");
                }
            }
            else
            {
                _trace.Write("Não existe o arquivo, não tenta obter a última data em que foi bilhetada");
            }


            return document;

        }

        /// <summary>
        /// Handles DocumentCompleted: reads the done-job table row by row, builds a Job for each
        /// completed print row, and then ends the run. ultimaDataBilhetagem tracks the newest time
        /// among the kept jobs, and that is the value CreateKBFFile records.
        /// </summary>
        private void DoExecuteHtml(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            var ultimaDataBilhetagem = Convert.ToDateTime("01/01/2001 00:00:01");
           

            File_KBF file_KBF = new File_KBF();

            _trace.Write("Colocando o processo como ocupado!");
            _trace.Write("[PrinterIp]:" + _printer.IpAddress);
            IsProcessing = true;

            _trace.Write("Disparou o evento para obter os dados de bilhetagem");


            // Must run before the loop, because it sets dataUltimaBilhetagem, the cut-off compared
            // against each job's time below.
            XmlDocument xmlLog = GetLastDataBilled();

            if (((WebBrowser)sender).Document != null)
            {
                HtmlElement table = browser.Document.GetElementById("DoneJobListTableBody");

                _trace.Write("Encontrou um documento HTML...");

                // A loaded page without the DoneJobListTableBody element is treated as having no
                // billing data.
                if(table != null) { 

                    _trace.Write("Renderizou a página web, inicia a leitura do HTML");

                    // i is the zero-based row index, and the cell ids use i + 1. For example, the
                    // first row's cells are DJ_T_RE_1, DJ_T_JT_1 and so on. Every branch
                    // increments i, keeping it in step with the tr enumeration.
                    int i = 0;
                    foreach (HtmlElement element in table.GetElementsByTagName("tr"))
                    {
                        // The DJ_T_RE_ cell text, with <br> removed, is compared with "Job
                        // Complete". The DJ_T_JT_ cell text is compared with "Print".
                        HtmlElement element2 = browser.Document.GetElementById("DJ_T_RE_" + (i + 1));
                        string tipoJob = element2.InnerHtml.Replace("<br>","");

                        HtmlElement element4 = browser.Document.GetElementById("DJ_T_JT_" + (i + 1));
                        string tipo = element4.InnerText;

                        Jobs = new File_KBF.Job(_printer.SerialNumber);

                        // Rows that are not Print jobs, or not completed, are skipped but still
                        // advance i.
                        if (tipo != "Print")
                        {
                            i++;
                        }
                        else if (tipoJob != "Job Complete")
                        {
                            i++;
                        }
                        else
                        {
                            HtmlElement nc;
                            // The DJ_T_UN_ cell's text is stored as User and also chooses the job
                            // type. Exactly "COPY", in any letter case, gives Copy; any other text
                            // gives Print. A missing cell leaves both unset.
                            nc = browser.Document.GetElementById("DJ_T_UN_" + (i + 1));
                            if (nc != null)
                            {

                                tipo = nc.InnerHtml.Replace("<br>", "");
                                if (tipo.ToUpper() == "COPY")
                                {
                                    Jobs.Type = Enum_JobTypes.Copy;
                                }
                                else
                                {
                                    Jobs.Type = Enum_JobTypes.Print;
                                }

                                Jobs.User = tipo;
                            }

                            // Title comes from the DJ_T_JN_ cell with <br> removed.
                            HtmlElement element6 = browser.Document.GetElementById("DJ_T_JN_" + (i + 1));
                            if (element6 != null)
                            {
                                tipo = element6.InnerHtml.Replace("<br>", "");
                                Jobs.Title = tipo;
                            }

                            HtmlElement element7 = browser.Document.GetElementById("DJ_T_CT_" + (i + 1));
                            if (element7 != null)
                            {
                                // The page shows the time as day/month/year; the day and month are
                                // swapped before parsing. For example "25/03/2024 14:05" becomes
                                // "03/25/2024 14:05", which the invariant culture reads as month/day
                                // on any machine.
                                tipo = element7.InnerHtml.Replace("&nbsp;", " ").Replace("<br>", "");
                                // Expects the cleaned cell to be the date, one space, then the
                                // time, so data_array[1] is the time part.
                                string[] data_array = tipo.Split(' ');
                                tipo = data_array[0];
                                string[] date_components = tipo.Split('/');
                                tipo = date_components[1] + "/" + date_components[0] + "/" + date_components[2] + " " + data_array[1];
                                Jobs.Time = Convert.ToDateTime(tipo, System.Globalization.CultureInfo.InvariantCulture);
                            }

                            HtmlElement element8 = browser.Document.GetElementById("DJ_T_JM_" + (i + 1));
                            if (element8 != null)
                            {
                                tipo = element8.InnerHtml.Replace("<br>", "");
                                // Sets and PagesColor both receive the same number parsed from the
                                // DJ_T_JM_ cell.
                                Jobs.Sets = Convert.ToInt32(tipo);
                                Jobs.PagesColor = Convert.ToInt32(tipo);
                            }

                            i++;

                            // The cut-off works like this: a job strictly newer than the last
                            // billed time is kept, and the first completed print job at or before
                            // it stops the loop, so later rows are not read. Example: last billed
                            // 10:00 and rows at 11:00, 10:30 and 09:50 keep the first two, stop at
                            // the third, and leave ultimaDataBilhetagem at 11:00.
                            if (Jobs.Time > dataUltimaBilhetagem)
                            {
                                file_KBF.AddJob(Jobs);

                                if(Jobs.Time > ultimaDataBilhetagem)
                                {
                                    ultimaDataBilhetagem = Jobs.Time;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    // Nothing is sent or logged when no job passed the cut-off.
                    if(file_KBF.JobsList.Count > 0)
                    {
                        CreateKBFFile(file_KBF, ultimaDataBilhetagem);
                    }
                   

                    // Clearing IsProcessing and exiting the message loop lets StartCollect return
                    // and lets the caller start a new collection. Each of the three exit paths
                    // does both.
                    IsProcessing = false;
                    IsProcessing = false;
                    Application.Exit();
                }
                else
                {
                    _trace.Write("Não foi encontrado dados de bilhetagem na página");
                    IsProcessing = false;
                    Application.Exit();
                }
                
            }
            else
            {
                _trace.Write("Não conseguiu carregar os dados da url");
                IsProcessing = false;
                Application.Exit();
            }
        }

        /// <summary>
        /// Sends the jobs through the protocol's client side, then records dataBilhetagem for this
        /// serial number in LogBilhetagem.xml, either by updating an existing file or by creating a
        /// new one.
        /// </summary>
        private void CreateKBFFile(File_KBF fileKBF, DateTime dataBilhetagem)
        {

            _trace.Write("Gerando KBF....");
            string logSend = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(fileKBF, false, _trace);
            _trace.Write("KBF gerado...");

            // The log is updated only when AddTempFile returns something other than these three
            // values. With any of them, the stored date stays as it was, and the same jobs pass
            // the cut-off again on the next run.
            if (logSend != "Sem jobs na lista" && logSend != "" && logSend != "hasSended")
            {


                string date = DateTime.Now + "\n";

                XmlDocument document = new XmlDocument();
                XmlNode element;



                if (File.Exists(logBilhetagemPath))
                {

                    XmlDocument x = new XmlDocument();
                    x.Load(logBilhetagemPath);


                    // Re-reads the stored date for this serial number from the file, so the
                    // comparison below uses the file's current value rather than the one read
                    // before the page loop.
                    foreach (XmlElement item in x.GetElementsByTagName("JobBilling"))
                    {

                        if (item.GetAttributeNode("SerialNumber").Value == _printer.SerialNumber)
                        {
                            XmlNode node = item.GetElementsByTagName("Data")[0];
                            DateTime ultimaBilhetagem = Convert.ToDateTime(node.InnerText);
                            dataUltimaBilhetagem = ultimaBilhetagem;
                        }
                    }

                    // Only moves the date forward. If the file already holds a date equal to or
                    // later than dataBilhetagem, nothing is written.
                    if (dataUltimaBilhetagem < dataBilhetagem)
                    {

                        try
                        {
                            document.Load(logBilhetagemPath);
                            bool d = false;
                            // Updates the matching JobBilling's Data in place and stops. If the
                            // loop reaches the last JobBilling without a match, it appends a new
                            // JobBilling with SerialNumber and Data to the first Billing element.
                            // A file with no JobBilling elements gets neither.
                            foreach (XmlElement item in document.GetElementsByTagName("JobBilling"))
                            {
                                if (item.GetAttributeNode("SerialNumber").Value == _printer.SerialNumber)
                                {


                                    // Written in the current culture's default DateTime format,
                                    // which Convert.ToDateTime reads back in GetLastDataBilled and
                                    // above.
                                    item.GetElementsByTagName("Data")[0].InnerText = dataBilhetagem.ToString();

                                    break;
                                }
                                if (item == document.GetElementsByTagName("JobBilling")[document.GetElementsByTagName("JobBilling").Count - 1])
                                {
                                    XmlNode xmlNode = document.GetElementsByTagName("Billing")[0];


                                    element = document.CreateElement("JobBilling");
                                    XmlAttribute xmlAttribute = document.CreateAttribute("SerialNumber");
                                    xmlAttribute.Value = _printer.SerialNumber;
                                    element.Attributes.Append(xmlAttribute);


                                    xmlNode.AppendChild(element);

                                    XmlNode xmlNode1 = document.CreateElement("Data");
                                    xmlNode1.InnerText = dataBilhetagem.ToString();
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
                        catch (Exception ex)
                        {
                            _trace.Write("[Para atualizar]: Ocorreu um erro ao tentar montar o  xml de log");
                        }

                        try
                        {
                            if (!Directory.Exists(logBilhetagemFolder))
                            {
                                Directory.CreateDirectory(logBilhetagemFolder);
                            }
                            // Creates the folder if needed and saves to the same path as
                            // logBilhetagemPath, overwriting the previous log.
                            document.Save(Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));
                            _trace.Write("Gerou o arquivo de log");
                        }
                        catch (Exception ex)
                        {
                            _trace.Write("Não foi possível gerar o arquivo de log");
                        }


                    }

                }
                else
                {
                    try
                    {
                        // Builds a Billing root with one JobBilling child that carries the
                        // printer's SerialNumber attribute and a Data child holding
                        // dataBilhetagem.
                        XmlNode xmlNode = document.CreateElement("Billing");

                        // cria um elemento
                        element = document.CreateElement("JobBilling");


                        XmlAttribute xmlAttribute = document.CreateAttribute("SerialNumber");
                        xmlAttribute.Value = _printer.SerialNumber;
                        element.Attributes.Append(xmlAttribute);

                        xmlNode.AppendChild(element);

                        XmlNode xmlNode1 = document.CreateElement("Data");
                        xmlNode1.InnerText = dataBilhetagem.ToString();
                        element.AppendChild(xmlNode1);

                        document.AppendChild(xmlNode);


                    }
                    catch (Exception ex)
                    {
                        _trace.Write("[Novo arquivo xml]: Ocorreu um erro ao tentar montar o  xml de log");
                    }


                    try
                    {
                        if (!Directory.Exists(logBilhetagemFolder))
                        {
                            Directory.CreateDirectory(logBilhetagemFolder);
                        }
                        document.Save(Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));
                        // Only this branch also moves the in-memory cut-off after a successful
                        // save.
                        dataUltimaBilhetagem = dataBilhetagem;
                        _trace.Write("Gerou o arquivo de log");
                    }
                    catch (Exception ex)
                    {
                        _trace.Write("Não foi possível gerar o arquivo de log");
                    }

                }
            }

        }
    }
}
