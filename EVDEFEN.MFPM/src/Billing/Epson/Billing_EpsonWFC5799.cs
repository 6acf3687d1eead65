/*
 * Collects the job history of an Epson network printer by driving a headless browser through its
 * web page, and reports the new jobs as a KBF file. StartCollectAsync picks a browser at a fixed
 * local path and, when none is found there, hands over to
 * StartCollectAsyncPuppeteerAutomaticDownload, which runs the same steps. Both methods log in,
 * capture the history page HTML, and turn each run of input fields into a File_KBF.Job. A job is
 * kept only if it completed, has a known type and is newer than the last billed time. That time is
 * read from LogBilhetagem.xml and written back after a successful send.
 */
using HtmlAgilityPack;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.Commons.SettingsMFPM.Behavior;
using EVDEFEN.MFPM.Billing.Generic;
using EVDEFEN.MFPM.PrintersControl.Printers;
using PuppeteerSharp;
using System;
using EVDEFEN.MFPM.Class;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace EVDEFEN.MFPM.Billing.Epson
{
    /// <summary>
    /// Per-printer billing collector; each instance is bound to one Printer and its own work
    /// folder, so collectors for different models keep separate billing logs.
    /// </summary>
    public class Billing_EpsonWFC5799 : BillingBase
    {
        private Trace _trace;
        private Printer _printer;
        /// <summary>
        /// Holds the HTML of the last captured history page; both collection methods overwrite it.
        /// </summary>
        private string _html;

        /// <summary>
        /// Work folder plus "Epson" plus the trimmed model name; GetLastDaTeBilling and both
        /// collection methods combine it with LogBilhetagem.xml to reach the billing log.
        /// </summary>
        private string logBilhetagemFolder { get; set; }
        private string logBilhetagemPath { get; set; }
        /// <summary>
        /// Read once from the settings singleton when the object is built, so later changes to the
        /// Epson login settings need a new instance.
        /// </summary>
        Settings_Epson epsonConfig = Settings_MFPM.Instance.Printer_Epson;

        /// <summary>
        /// Trims the model name so trailing spaces from the printer do not produce a different
        /// folder name.
        /// </summary>
        public Billing_EpsonWFC5799(Trace trace, Printer printer)
        {
            _printer = printer;
            _trace = trace;
            logBilhetagemFolder = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Epson", _printer.ModelName.Trim());
            logBilhetagemPath = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Epson", _printer.ModelName.Trim(), "LogBilhetagem.xml");
        }


        /// <summary>
        /// Starts StartCollectAsync without awaiting it, so this returns as soon as the async
        /// method reaches its first pending await.
        /// </summary>
        public void StartCollect()
        {
            StartCollectAsync();
        }

        /// <summary>
        /// Same collection steps as StartCollectAsync, but the browser path comes from
        /// Utils.FindBrowser with an empty string; StartCollectAsync calls it when its fixed
        /// browser path does not exist.
        /// </summary>
        public async Task StartCollectAsyncPuppeteerAutomaticDownload()
        {
            _trace.Write("Iniciando no método...");

            // Sets a process-wide callback on ServicePointManager that returns true for every
            // certificate, affecting every later HTTPS call made through that class in the
            // process.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);

            string url = "https://" + _printer.IpAddress + "/PRESENTATION/ADVANCED/INFO_JOBHISTORY/TOP";

            // Called before the try block, so an exception while loading the billing log leaves
            // this method instead of reaching the trace handler below.
            DateTime lastMyDateTime = GetLastDaTeBilling();

            try
            {
                // AcceptInsecureCerts lets the headless browser open the printer page even when
                // its certificate fails validation.
                using (var browser = await Puppeteer.LaunchAsync(new LaunchOptions { Headless = true, ExecutablePath = Utils.FindBrowser(string.Empty), AcceptInsecureCerts = true, Args = Utils.BrowserArgs }))
                using (var page = await browser.NewPageAsync())
                {
                    // Login sequence: wait for the field, focus it, pause three seconds, then type
                    // the configured value; the password field follows the same order.
                    await page.GoToAsync(url);
                    await page.WaitForSelectorAsync("#INPUTT_USERNAME");
                    await page.ClickAsync("#INPUTT_USERNAME");
                    await Task.Delay(3000);
                    await page.TypeAsync("#INPUTT_USERNAME", epsonConfig.Login.ToString());

                    await page.WaitForSelectorAsync("#INPUTT_PASSWORD");
                    await page.ClickAsync("#INPUTT_PASSWORD");
                    await Task.Delay(3000);
                    await page.TypeAsync("#INPUTT_PASSWORD", epsonConfig.Password.ToString());

                    await page.WaitForSelectorAsync(".button");
                    await page.ClickAsync(".button");

                    // Fixed four-second pause after submitting, before the history page is
                    // requested again.
                    await Task.Delay(4000);

                    // Opens the job history address a second time, after the login, so the HTML
                    // captured below is that page.
                    await page.GoToAsync(url);

                    await Task.Delay(2000);

                    _html = await page.GetContentAsync();

                    var doc = new HtmlDocument();
                    doc.LoadHtml(_html);
                    // Each job row is read from input elements nested two divs deep. If nothing
                    // matches, HtmlAgilityPack returns null, the foreach below throws, and the
                    // catch only traces the error, so no KBF is sent.
                    var nodes = doc.DocumentNode.SelectNodes("//div/div/input");


                    File_KBF fileKBF = new File_KBF();
                    File_KBF.Job job = new File_KBF.Job(_printer.SerialNumber);
                    // Highest completion time seen on the page. It includes rows that are filtered
                    // out, and it becomes the date saved to the billing log.
                    var lastTimeOfBilling = DateTime.MinValue;

                    _trace.Write("Obtendo dados de bilhetagem...");

                    // The fields arrive in page order and fill one shared job object until SENDNO
                    // closes it. A field that appears after SENDNO goes into the next job.
                    foreach (HtmlNode node in nodes)
                    {
                        var nodeId = node.GetAttributeValue("id", "");
                        var nodeValue = node.GetAttributeValue("value", "");
                        // Keeps the text after the first underscore as the field name, so an id
                        // such as "a_TYPE" selects the TYPE case; an id with no underscore throws
                        // and ends the whole collection in the outer catch.
                        nodeId = nodeId.Split('_')[1];

                        switch (nodeId)
                        {
                            case "TYPE":
                                job.Type = GetJobTypes(nodeValue);
                                job.ToshibaType = job.Type.ToString() == "Tarefa confidencial" ? Enum_BillingJobToshibaType.BLACKANDWHITE : Enum_BillingJobToshibaType.ALL;
                                break;

                            case "FROM":
                                job.User = nodeValue;
                                break;

                            case "RESULT":
                                try
                                {
                                    job.ToshibaStatus = nodeValue == "OK" ? Enum_BillingJobToshibaStatus.COMPLETED : Enum_BillingJobToshibaStatus.ERROR;
                                }
                                catch
                                {

                                }
                                break;

                            case "SENDNO"://é Fim!
                                
                                // Filter against double billing: only completed jobs of a known
                                // type whose time is strictly later than the last billed date are
                                // added to the file.
                                if(job.ToshibaStatus == Enum_BillingJobToshibaStatus.COMPLETED && job.Type != Enum_JobTypes.Unknown && job.Time > lastMyDateTime)
                                {
                                    fileKBF.AddJob(job);
                                }
                                // A fresh job is started even when the current one was rejected,
                                // so rejected fields never leak into the next row.
                                job = new File_KBF.Job(_printer.SerialNumber);
                                break;

                            case "COMPLETED":
                                try
                                {
                                    // Dots become dashes and ":00" is appended as seconds before
                                    // parsing with the current culture. If parsing fails, Time
                                    // keeps its earlier value and the max below is not updated.
                                    job.Time = Convert.ToDateTime(nodeValue.Replace('.', '-') + ":00");

                                    if(lastTimeOfBilling < job.Time)
                                    {
                                        lastTimeOfBilling = job.Time;
                                    }
                                }
                                catch
                                {

                                }
                                break;

                            case "PAGES":
                                try
                                {
                                    // A value such as "3/5" keeps only the part after the slash,
                                    // giving 5; a value that is not a number gives 0 pages.
                                    if (nodeValue.Contains("/"))
                                        nodeValue = nodeValue.Split('/')[1];

                                    job.PagesMono = Convert.ToInt32(nodeValue);
                                }

                                catch
                                {
                                    job.PagesMono = 0;
                                }

                                // Every parsed row counts as one set, whatever the page count.
                                job.Sets = 1;
                                break;

                            case "FILENAME":
                                job.Title = nodeValue;
                                break;

                            default:
                                break;
                        }
                    }

                    _trace.Write("Coleta de dados finalizada!");

                    string response = "";
                    // With no jobs kept, no file is sent and response stays empty, so the log
                    // below is not touched.
                    if (fileKBF.JobsList.Count > 0)
                    {
                        _trace.Write("Gerando KBF...");
                        response = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType).ClientSide.AddTempFile(fileKBF, trace: _trace);
                        _trace.Write("KBF gerado!");
                    }

                    // The billing log advances only when the send returns text other than the
                    // empty string, "Sem jobs na lista" and "hasSended". A failed or repeated send
                    // therefore leaves the old date, and the same jobs are offered again next run.
                    if (response != "" && response != "Sem jobs na lista" && response != "" && response != "hasSended")
                    {
                        if (!Directory.Exists(logBilhetagemFolder))
                        {
                            Directory.CreateDirectory(logBilhetagemFolder);
                        }

                        // Saves the highest completion time from the page, not just from the added
                        // jobs, as the new threshold for the next collection.
                        BillingDataLog billingDataLog = new BillingDataLog() { Date = lastTimeOfBilling, SerialNumber = _printer.SerialNumber };
                        BillingLog billingLog = new BillingLog();
                        billingLog.Save(billingDataLog, Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));
                    }
                    await browser.DisposeAsync();
                    await browser.CloseAsync();
                }
            }

            catch (Exception e)
            {
                _trace.Write("Exception EPSON: " + e.ToString());
                _trace.Write("Exception EPSON Message: " + e.Message.ToString());
                _trace.Write("Exception EPSON Inner: " + e.InnerException?.ToString());
            }

        }


        /// <summary>
        /// Main entry point. It uses the browser returned by Utils.FindBrowser for a fixed local
        /// path when that file exists, and otherwise passes the work to
        /// StartCollectAsyncPuppeteerAutomaticDownload.
        /// </summary>
        public async Task StartCollectAsync()
        {
            _trace.Write("Iniciando no método...");

            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);

            string url = "https://" + _printer.IpAddress + "/PRESENTATION/ADVANCED/INFO_JOBHISTORY/TOP";

            // As in the other method, this runs outside the try, so a failure while reading the
            // log is not traced here.
            DateTime lastMyDateTime = GetLastDaTeBilling();

            try
            {
                string localchrome = Utils.FindBrowser(@"C:\Program Files\chrome-win\chrome.exe");
                var launchOptions = new LaunchOptions { Headless = true, ExecutablePath = localchrome, AcceptInsecureCerts = true, Args = Utils.BrowserArgs };


                // The chosen path is checked on disk before launching; only an existing file is
                // used with these launch options.
                if (File.Exists(localchrome))
                {
                    using (var browser = await Puppeteer.LaunchAsync(launchOptions))
                    {
                        _trace.Write("Entrou no primeiro using...");

                        using (var page = await browser.NewPageAsync())
                        {
                            _trace.Write("Entrou no segfundo using...");

                            // Same login, wait and capture order as in
                            // StartCollectAsyncPuppeteerAutomaticDownload; timings or selectors
                            // changed here should be changed there as well.
                            await page.GoToAsync(url);
                            await page.WaitForSelectorAsync("#INPUTT_USERNAME");
                            await page.ClickAsync("#INPUTT_USERNAME");
                            await Task.Delay(3000);
                            await page.TypeAsync("#INPUTT_USERNAME", epsonConfig.Login.ToString());

                            await page.WaitForSelectorAsync("#INPUTT_PASSWORD");
                            await page.ClickAsync("#INPUTT_PASSWORD");
                            await Task.Delay(3000);
                            await page.TypeAsync("#INPUTT_PASSWORD", epsonConfig.Password.ToString());

                            await page.WaitForSelectorAsync(".button");
                            await page.ClickAsync(".button");

                            await Task.Delay(4000);

                            await page.GoToAsync(url);

                            await Task.Delay(2000);

                            _html = await page.GetContentAsync();

                            var doc = new HtmlDocument();
                            doc.LoadHtml(_html);
                            var nodes = doc.DocumentNode.SelectNodes("//div/div/input");


                            File_KBF fileKBF = new File_KBF();
                            File_KBF.Job job = new File_KBF.Job(_printer.SerialNumber);
                            var lastTimeOfBilling = DateTime.MinValue;

                            _trace.Write("Obtendo dados de bilhetagem...");

                            // Field parsing, filtering and logging match the other collection
                            // method case for case, including the SENDNO row terminator and the
                            // high-water date.
                            foreach (HtmlNode node in nodes)
                            {
                                var nodeId = node.GetAttributeValue("id", "");
                                var nodeValue = node.GetAttributeValue("value", "");
                                nodeId = nodeId.Split('_')[1];

                                switch (nodeId)
                                {
                                    case "TYPE":
                                        job.Type = GetJobTypes(nodeValue);
                                        job.ToshibaType = job.Type.ToString() == "Tarefa confidencial" ? Enum_BillingJobToshibaType.BLACKANDWHITE : Enum_BillingJobToshibaType.ALL;
                                        break;

                                    case "FROM":
                                        job.User = nodeValue;
                                        break;

                                    case "RESULT":
                                        try
                                        {
                                            job.ToshibaStatus = nodeValue == "OK" ? Enum_BillingJobToshibaStatus.COMPLETED : Enum_BillingJobToshibaStatus.ERROR;
                                        }
                                        catch
                                        {

                                        }
                                        break;

                                    case "SENDNO"://é Fim!

                                        if (job.ToshibaStatus == Enum_BillingJobToshibaStatus.COMPLETED && job.Type != Enum_JobTypes.Unknown && job.Time > lastMyDateTime)
                                        {
                                            fileKBF.AddJob(job);
                                        }
                                        job = new File_KBF.Job(_printer.SerialNumber);
                                        break;

                                    case "COMPLETED":
                                        try
                                        {
                                            job.Time = Convert.ToDateTime(nodeValue.Replace('.', '-') + ":00");

                                            if (lastTimeOfBilling < job.Time)
                                            {
                                                lastTimeOfBilling = job.Time;
                                            }
                                        }
                                        catch
                                        {

                                        }
                                        break;

                                    case "PAGES":
                                        try
                                        {
                                            if (nodeValue.Contains("/"))
                                                nodeValue = nodeValue.Split('/')[1];

                                            job.PagesMono = Convert.ToInt32(nodeValue);
                                        }

                                        catch
                                        {
                                            job.PagesMono = 0;
                                        }

                                        job.Sets = 1;
                                        break;

                                    case "FILENAME":
                                        job.Title = nodeValue;
                                        break;

                                    default:
                                        break;
                                }
                            }

                            _trace.Write("Coleta de dados finalizada!");

                            string response = "";
                            if (fileKBF.JobsList.Count > 0)
                            {
                                _trace.Write("Gerando KBF...");
                                response = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType).ClientSide.AddTempFile(fileKBF, trace: _trace);
                                _trace.Write("KBF gerado!");
                            }

                            if (response != "" && response != "Sem jobs na lista" && response != "" && response != "hasSended")
                            {
                                if (!Directory.Exists(logBilhetagemFolder))
                                {
                                    Directory.CreateDirectory(logBilhetagemFolder);
                                }

                                BillingDataLog billingDataLog = new BillingDataLog() { Date = lastTimeOfBilling, SerialNumber = _printer.SerialNumber };
                                BillingLog billingLog = new BillingLog();
                                billingLog.Save(billingDataLog, Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));
                            }

                            await browser.DisposeAsync();
                            await browser.CloseAsync();
                        }
                    }
                }

                else
                {
                    _trace.Write("Não há o Chromium no caminho especificado, por isso, entrando no método que usa o Chromium já baixado para o PuppeteerSharp!");
                    // The fallback chooses its own browser path and repeats the whole login and
                    // parsing sequence.
                    StartCollectAsyncPuppeteerAutomaticDownload();
                }
            }

            catch (Exception e)
            {

                _trace.Write("Exception EPSON: " + e.ToString());
                _trace.Write("Exception EPSON Message: " + e.Message.ToString());
                _trace.Write("Exception EPSON Inner: " + e.InnerException?.ToString());
            }

        }

        /// <summary>
        /// Maps the history page's type text, after trimming, to a job type. "Copiar" gives Copy,
        /// the two print labels give Print, and any other text gives Unknown, which the SENDNO
        /// filter rejects.
        /// </summary>
        private Enum_JobTypes GetJobTypes(string value)
        {
            switch (value.Trim())
            {
                case "Copiar":
                    return Enum_JobTypes.Copy;
                case "Impr. a partir de disp.":
                case "Tarefa confidencial":
                    return Enum_JobTypes.Print;
                default:
                    return Enum_JobTypes.Unknown;
            }
        }

        /// <summary>
        /// Returns the last billed time for this printer's serial number from LogBilhetagem.xml, or
        /// a fixed early default when the log has no entry for it.
        /// </summary>
        private DateTime GetLastDaTeBilling()
        {
            // Parsed with the current culture. Any real job time later than this default passes
            // the date filter on the first collection.
            var myDateTime = Convert.ToDateTime("01/01/2001 00:00:01");

            BillingLog billingLog = new BillingLog();
            billingLog.Load(Path.Combine(logBilhetagemFolder, "LogBilhetagem.xml"));

            if (billingLog.BillingDataLogs.Count > 0)
            {
                // SingleOrDefault throws when the log holds more than one entry for the same
                // serial number; with none it returns null and the default is used.
                var billingDataLog = billingLog.BillingDataLogs.Where(c => c.SerialNumber == _printer.SerialNumber).SingleOrDefault();
                if (billingDataLog != null)
                {
                    return billingDataLog.Date;
                }
            }

            return myDateTime;
        }

        /// <summary>
        /// Certificate callback registered on ServicePointManager; it returns true whatever the
        /// certificate, chain or policy errors.
        /// </summary>
        private bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }
    }
}
