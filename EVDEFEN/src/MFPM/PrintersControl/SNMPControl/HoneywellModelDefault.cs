/*
 * Queries a printer's built-in web server at a fixed IP address to fill the IDeviceModel contract.
 * Identity, firmware and status come from XML pages under /rui, loaded directly with XmlDocument.
 * The model name comes from an HTML statistics page parsed with HtmlAgilityPack. Page counters
 * come from a headless browser driven by PuppeteerSharp. The IP and trace given to the constructor
 * are shared by every method. GetSuppliesList reuses GetSerialNumber, and GetCountersList blocks
 * on GetWebCounters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using System.Net;
using System.IO;
using System.Xml;
using System.Threading;
using HtmlAgilityPack;
using System.Threading.Tasks;
using PuppeteerSharp;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Class;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Each method builds its URL from _ip and makes its own request with nothing cached, so every
    /// call reaches the device again. Network or parse errors are not caught here and propagate to
    /// the caller.
    /// </summary>
    public class HoneywellModelDefault : IDeviceModel
    {
        #region CONSTRUTORES
        /// <summary>
        /// Only stores its arguments; no request is made until a getter is called.
        /// </summary>
        public HoneywellModelDefault(string ip, Trace trace)
        {
            this.trace = trace;
            _ip = ip;
        }
        #endregion CONSTRUTORES

        #region VARIÁVEIS GLOBAIS
        string _device_NormalHTML,
               _device_FieryHTML,
               _counters_NormalHTML,
               _counters_FieryHTML;
        private AutoResetEvent _autoEvent;
        string _ip = "";
        private Trace trace = null;
        #endregion VARIÁVEIS GLOBAIS 

        #region MÉTODOS OBTER INFORMAÇÕES DA IMPRESSORA
        /// <summary>
        /// Downloads the system information page and returns the text of the div with id
        /// printer_name, cut at its first colon.
        /// </summary>
        public string LoadModel()
        {
            string _fqdn_model = null;
            trace.Write($"[IP]: {_ip}");

            string url = $"http://{_ip}/statistics/systeminfo.lua?sysnodeid=258&sysnodename=Informações%20do%20Sistema&snodetype=9&pageid=Statistics";
            
            Uri uri = new Uri(url);
            WebRequest request = WebRequest.Create(uri);
            WebResponse response = request.GetResponse();
            Stream stream = response.GetResponseStream();
            StreamReader reader = new StreamReader(stream);
            string pageContent = reader.ReadToEnd();
            response.Close();

            // Each pass of this loop parses the whole pageContent, not the current line, so every
            // pass yields the same result.
            string[] values = pageContent.Split('\n');

            foreach (var value in values)
            {
                var html = new HtmlDocument();
                html.LoadHtml(pageContent);

                HtmlNode TagName = html.DocumentNode.SelectSingleNode("//div[@id='printer_name']");

                if (TagName != null)
                {
                    _fqdn_model = TagName.InnerText;
                }

                // The div text must contain a colon, because indexing value2[1] throws otherwise.
                // For example, "Model X: Ready" gives "Model X".
                var value2 = _fqdn_model.Split(':');
                _fqdn_model = value2[0];
                var value3 = value2[1];

            }

            trace.Write($"[MODEL]: {_fqdn_model}");
            return _fqdn_model;
        }

        /// <summary>
        /// Returns FIRM_CURRENT_VER from the firmware page. If several PAGE_FIRMUPINFO elements
        /// carry it, the last one wins. If none does, the result is an empty string.
        /// </summary>
        public string GetFirmware()
        {
            string FirmwareVersion = "";

            string TrayMarginAdjustUrl = $"http://{_ip}/rui/firm_version.cgi";
            XmlDocument TrayMarginAdjustXml = new XmlDocument();
            TrayMarginAdjustXml.Load(TrayMarginAdjustUrl);

            foreach (XmlNode item in TrayMarginAdjustXml.GetElementsByTagName("PAGE_FIRMUPINFO"))
            {
                if (item["FIRM_CURRENT_VER"] != null)
                {
                    FirmwareVersion = item["FIRM_CURRENT_VER"].InnerText;
                }
            }

            return FirmwareVersion;
        }

        /// <summary>
        /// Builds the serial from the MAC_ADD value on the LAN settings page with its hyphens
        /// removed. For example, "00-11-22-33-44-55" becomes "001122334455". If no
        /// CONFIRM_LAN_SETTINGS element carries MAC_ADD, the result is an empty string.
        /// </summary>
        public string GetSerialNumber()
        {
            string MacAdd = "";



            string PrintInfoUrl = $"http://{_ip}/rui/ut_get_lan_setting_info.cgi";
               XmlDocument PrintInfoXml = new XmlDocument();
            PrintInfoXml.Load(PrintInfoUrl);

            foreach (XmlNode item in PrintInfoXml.GetElementsByTagName("CONFIRM_LAN_SETTINGS"))
            {

                if (item["MAC_ADD"] != null)
                {
                    MacAdd = item["MAC_ADD"].InnerText;
                    MacAdd = MacAdd.Replace("-", "");
                }

            }

            return MacAdd;
        }

        
        /// <summary>
        /// Reads the same LAN settings page as GetSerialNumber but returns MAC_ADD unchanged,
        /// hyphens included.
        /// </summary>
        public string GetMacAdress()
        {
            string MacAdd = "";


            string PrintInfoUrl = $"http://{_ip}/rui/ut_get_lan_setting_info.cgi";
            XmlDocument PrintInfoXml = new XmlDocument();
            PrintInfoXml.Load(PrintInfoUrl);

            foreach (XmlNode item in PrintInfoXml.GetElementsByTagName("CONFIRM_LAN_SETTINGS"))
            {

                if (item["MAC_ADD"] != null)
                {
                    MacAdd = item["MAC_ADD"].InnerText;
                }

            }

            return MacAdd;
        }
        
        /// <summary>
        /// Blocks the calling thread on the async browser scrape through .Result, then turns a null
        /// result into an empty list so callers always get a list.
        /// </summary>
        public List<Counter> GetCountersList()
        {

            List<Counter> listCounter  = GetWebCounters().Result;
                if (listCounter == null)
                listCounter = new List<Counter>();

            return listCounter;
        }

        /// <summary>
        /// Starts a headless browser from the locally found executable. It loads the print
        /// statistics page and reads one table cell into a single General counter. The two fixed
        /// 5-second delays put about 10 seconds into every call, on top of browser start-up and
        /// page load.
        /// </summary>
        public async Task<List<Counter>> GetWebCounters()
        {
            trace.Write("teste foi?");
            List<Counter> listCounter = new List<Counter>();
            string url = $"http://{_ip}/statistics/displaydata.lua?sysnodeid=260&sysnodename=Estatísticas%20de%20Impressão&snodetype=9&pageid=Statistics";

            trace.Write($"url: {url}");
            Counter general = new Counter(CounterType.General);

            // The installed browser; nothing is downloaded.
            LaunchOptions options = new LaunchOptions();
            options.Headless = true;
            options.AcceptInsecureCerts = false;
            options.Devtools = false;
            options.ExecutablePath = Utils.FindBrowser(string.Empty);
            options.Args = Utils.BrowserArgs;


            using (IBrowser browser = await Puppeteer.LaunchAsync(options))
            {
                using (IPage page = await browser.NewPageAsync())
                {
                    trace.Write($"page: {page}");

                    await Task.Delay(5000);

                    await page.GoToAsync(url, waitUntil: null);

                    var pageList = await page.Browser.PagesAsync();
                    IPage nextPage = null;
                    // The test is on page.Url, not pageItem.Url. nextPage therefore becomes page
                    // itself whenever at least one page exists and page has left about:blank. In
                    // every other case nextPage stays null.
                    foreach (var pageItem in pageList)
                    {
                        if (page.Url != "about:blank")
                        {
                            nextPage = page;
                            break;
                        }

                    }

                    trace.Write($"passou o foreach");
                    await Task.Delay(5000);



                    trace.Write($"vai entrar no totalMonoLine");
                    // Selects the second header cell of the first table row under #page-inner and
                    // returns its innerHTML. Only the first match is used.
                    var totalMonoLine = await nextPage.QuerySelectorAllHandleAsync("#page-inner > div > div > div > table > tbody > tr:nth-child(1) > th:nth-child(2)")
                                    .EvaluateFunctionAsync<string[]>("elements => elements.map(el => el.innerHTML)");
                    // Keeps only the digits of the cell text, so "Total: 1,234" becomes "1234".
                    // Mono and Total are then both set to that same value.
                    string number = GetNumbers(totalMonoLine[0]);
                    trace.Write($"number = {number}");


                    if (number != null)
                    {
                        general.Mono = Convert.ToInt32(number);
                    }
                    general.Total = Convert.ToInt32(number);
                    listCounter.Add(general);

                    await nextPage.DisposeAsync();
                    await nextPage.CloseAsync();
                    await page.DisposeAsync();
                    await page.CloseAsync();
                    foreach (var pageItem in pageList)
                    {
                        await pageItem.DisposeAsync();
                        await pageItem.CloseAsync();
                    }
                    await browser.DisposeAsync();
                    await browser.CloseAsync();
                }
                await browser.DisposeAsync();
                await browser.CloseAsync();
            }
            trace.Write($"listCounter1: {listCounter}");
            return listCounter;
        }
        /// <summary>
        /// Filters with Char.IsDigit, which also accepts Unicode decimal digits outside 0–9. An
        /// input with no digits gives an empty string, not null.
        /// </summary>
        private static string GetNumbers(string input)
        {
            return new string(input.Where(c => Char.IsDigit(c)).ToArray());
        }
        /// <summary>
        /// Always reports scan support, with no query to the device.
        /// </summary>
        public bool GetIsScan()
        {

            return true;
        }

        /// <summary>
        /// Returns a single cartridge entry with an unknown colour. It logs to its own trace,
        /// opened in the configured trace folder, rather than the field trace.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            Settings_MFPM setting = Settings_MFPM.Instance;
            string pathTrace = setting.TraceFolder;
            Trace trace = TraceManager.GetInstance(pathTrace, "CononMB5300Series - GetSuppliesList");

            List<Supply> listSupplies = new List<Supply>();
            string responseValue = "";

            Supply toner = new Supply();
            toner.Description = "Supply Toner/Cartridge";
            toner.Type = (int)Enum_TonersType.Cartridge;
            toner.DateTimeRead = DateTime.Now;
            toner.ColorantValue = Enum_TonerTypes.UNKNOWN;
            // Sends a request to the LAN settings page. Percent is set to WithoutTimeToCalculate
            // only when that page returns a non-blank MAC; otherwise Percent keeps its default.
            responseValue = GetSerialNumber();
            if (responseValue.Trim() != "")
            {
                toner.Percent = (int)Enum_TonersPercentControl.WithoutTimeToCalculate;
            }
            listSupplies.Add(toner);

            return listSupplies;

        }

        

        /// <summary>
        /// Always reports colour, with no query to the device.
        /// </summary>
        public bool GetIsColor()
        {
      
            return true;
        }

        /// <summary>
        /// Loads the LAN settings XML and reads three direct children of its root element.
        /// ERR_DISP_STATE and WARNING_ID are only logged. BST_STATE alone decides the alert level.
        /// </summary>
        public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
        {

            XmlDocument doc = new XmlDocument();
            string url = "";
            string responseStatus = "";

            Settings_MFPM setting = Settings_MFPM.Instance;
            string pathTrace = setting.TraceFolder;
            Trace trace = TraceManager.GetInstance(pathTrace, $"CononMB5300Series - GetStatusEspecifico");

            trace.Write($"[Início]");

            url = $"http://{_ip}/rui/ut_get_lan_setting_info.cgi";
            doc.Load(url);
            string ERR_DISP_STATE = "";
            string WARNING_ID = "";
            string BST_STATE = "";
            trace.Write("Obtendo dados de status do XML...");
            XmlElement root = doc.DocumentElement["ERR_DISP_STATE"];
            if (root != null)
            {
                trace.Write("[ERR_DISP_STATE]: " + root.InnerText);
                ERR_DISP_STATE = root.InnerText;
                

            }


            XmlElement root1 = doc.DocumentElement["WARNING_ID"];
            if (root1 != null)
            {
                trace.Write("[WARNING_ID]: " + root1.InnerText);
                WARNING_ID = root1.InnerText;
            }

            XmlElement root2 = doc.DocumentElement["BST_STATE"];
            if (root2 != null)
            {
                trace.Write("[BST_STATE]: " + root2.InnerText);
                BST_STATE = root2.InnerText;

                // The mapping is "0" to NoProblem, "3" to Error and "4" to Warning; any other text
                // gives Unknown. If BST_STATE is absent, nivel keeps whatever value the caller
                // passed in.
                switch (BST_STATE)
                {
                    case "0":
                        nivel = Enum_AlertsLevels.NoProblem;
                        break;
                    case "3":
                        nivel = Enum_AlertsLevels.Error;
                        break;
                    case "4":
                        nivel = Enum_AlertsLevels.Warning;
                        break;
                    default:                        
                        nivel = Enum_AlertsLevels.Unknown;
                        break;
                }

            }

            trace.Write("Obtendo os status...");
            trace.Write("[NIVEL]: " + nivel.ToString());
            trace.Write("[STATUS]: " + responseStatus);
            // Nothing in this method assigns responseStatus after it is initialised, so status
            // becomes the level name, for example "Warning". The method returns true whenever
            // doc.Load succeeds.
            if (responseStatus.Trim() != "")
            {
                status = responseStatus;
            }
            else
            {
                status = nivel.ToString();
            }
            return true;
        }
        #endregion MÉTODOS OBTER INFORMAÇÕES DA IMPRESSORA
    }
}
