/*
 * Reads counters not over SNMP but by driving a headless browser through PuppeteerSharp. It logs
 * into the device web page with the password from the Brother settings, opens the information page
 * and reads three values into one General counter. Model and serial number come from SNMP, while
 * firmware, MAC, status and supplies return fixed empty or false answers. GetCountersList blocks
 * on the asynchronous work and substitutes an empty list when it returns null.
 */
using System;
using System.Collections.Generic;
using PuppeteerSharp;
using System.Threading.Tasks;
using EVDEFEN.MFPM.Class;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    public partial class MFC_L8900 : IDeviceModel
    {
        #region
        private string _html;
        private string _IpAddress = "";
        private string _Community = "";
        private Commons.Core.TraceControl.Trace _trace = null;
        /// <summary>
        /// The Brother settings are taken from the shared settings instance when the object is
        /// created; the login password comes from here.
        /// </summary>
        Commons.SettingsMFPM.Behavior.Settings_Brother brotherConfig = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.Printer_Brother;
        #endregion

        public MFC_L8900(string ipAddress, string community, Commons.Core.TraceControl.Trace trace)
        {
            _IpAddress = ipAddress;
            _Community = community;
            _trace = trace;
        }

        public List<Counter> GetCountersList()
        {
            // Waits synchronously on the browser task, so an exception inside it reaches the
            // caller wrapped in an AggregateException rather than producing an empty list.
            List<Counter> counterList = GetWebCounters().Result;
            if (counterList == null)
                counterList = new List<Counter>();
            return counterList;
        }

        private async Task<List<Counter>> GetWebCounters()
        {
            _trace.Write("Iniciando no método...");

            string urlLogin = "http://" + _IpAddress;
        
            // The browser executable and its arguments come from Utils. Headless mode and accepted
            // insecure certificates let the page load without a visible window.
            var launchOptions = new LaunchOptions { Headless = true, AcceptInsecureCerts = true, ExecutablePath = Utils.FindBrowser(string.Empty), Args = Utils.BrowserArgs };

            // Inicia o navegador.
            using (var browser = await Puppeteer.LaunchAsync(launchOptions))
            {
                using (var page = await browser.NewPageAsync())
                {
                    _trace.Write("Página criada! (" + page + ")");
                    await page.GoToAsync(urlLogin);

                    // Login is a fixed sequence: wait for and click the password box, pause two
                    // seconds, type the password, then click the login button and pause again
                    // before opening the information page.
                    await page.WaitForSelectorAsync("#LogBox");
                    await page.ClickAsync("#LogBox");
                    await Task.Delay(2000);
                    await page.TypeAsync("#LogBox", brotherConfig.PrinterPassword.ToString());

                    await page.WaitForSelectorAsync("#login");
                    await page.ClickAsync("#login");
                    await Task.Delay(2000);

                    string urlMaintInfo = "http://" + _IpAddress + "/general/information.html?kind=item";
                    await page.GoToAsync(urlMaintInfo);
                    await Task.Delay(1000);
                    

                    List<Counter> listCounter = new List<Counter>();

                    string xpath = "";
                    Counter counterGeral = new Counter(CounterType.General);

                    // Contador total.
                    xpath = ("//*[@id=\"pageContents\"]/form/div[10]/dl/dd[1]");
                    await page.WaitForXPathAsync(xpath);
                    var elementHandle = await page.XPathAsync(xpath);
                    if (elementHandle.Length > 0)
                    {
                        // The script removes a child span before reading the text, so only the
                        // trimmed number is converted, e.g. 12345 gives Total 12345. If the
                        // element list is empty, Total is set to -1.
                        string jsonItems = await elementHandle[0].EvaluateFunctionAsync<string>(@"(element) => {
                            const span = element.querySelector('span');
                            if (span) span.remove();
                                return element.textContent.trim();
                        }");

                        counterGeral.Total = Convert.ToInt32(jsonItems);
                    }
                    else
                    {
                        counterGeral.Total = -1;
                    }

                    // Contador color
                    xpath = ("//*[@id=\"pageContents\"]/form/div[10]/dl/dd[2]");
                    await page.WaitForXPathAsync(xpath);
                    var elementHandle2 = await page.XPathAsync(xpath);
                    if (elementHandle2.Length > 0)
                    {
                        // Color and mono use the raw text content without removing any span. Text
                        // that Convert.ToInt32 cannot parse throws out of the method.
                        string jsonItems = await elementHandle2[0].EvaluateFunctionAsync<string>(@"element => element.textContent");
                        counterGeral.Color = Convert.ToInt32(jsonItems);
                    }
                    else
                    {
                        counterGeral.Color = -1;
                    }

                    // Contador Mono
                    xpath = ("//*[@id=\"pageContents\"]/form/div[10]/dl/dd[3]");
                    await page.WaitForXPathAsync(xpath);
                    var elementHandle3 = await page.XPathAsync(xpath);
                    if (elementHandle3.Length > 0)
                    {
                        string jsonItems = await elementHandle3[0].EvaluateFunctionAsync<string>(@"element => element.textContent");
                        counterGeral.Mono = Convert.ToInt32(jsonItems);
                    }
                    else
                    {
                        counterGeral.Mono = -1;
                    }

                    // Exactly one General counter is returned, with -1 in any field whose element
                    // lookup came back empty.
                    listCounter.Add(counterGeral);
                    await browser.DisposeAsync();
                    await browser.CloseAsync();
                    return listCounter;
                }
            }

        }

        /// <summary>prtGeneralPrinterName.</summary>
        public string LoadModel()
        {
            return Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.2.1.43.5.1.1.16.1");
        }

        /// <summary>prtGeneralSerialNumber.</summary>
        public string GetSerialNumber()
        {
            return Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
        }

        public string GetFirmware()
        {
            return "";
        }

        public string GetMacAdress()
        {
            return "";
        }

        public bool GetIsColor()
        {
            return true;
        }

        public bool GetIsScan()
        {
            return true;
        }

        /// <summary>The rule reads no status of its own: false leaves it to the generic reading.</summary>
        public bool GetStatusDevice(ref Commons.Core.EnumsControl.Enum_AlertsLevels nivel, ref string status)
        {
            return false;
        }

        public List<Supply> GetSuppliesList()
        {
            return new List<Supply>();
        }

    }
}
