/*
 * Collects a Canon device's identity strings and print counters over SNMP, and its toner levels by
 * logging into the device's web page in a headless browser. Each SNMP method makes its own
 * Snmp.ReadOID calls with the IP address and community stored by the constructor. The supplies
 * path is asynchronous and is reached through the explicit IDeviceModel.GetSuppliesList, which
 * blocks on it. Login credentials and the trace folder come from the Settings_MFPM singleton, so
 * that must be configured before construction or the first supplies read. Alert status is not read
 * from the device.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.Class;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    namespace Devices.CanonModelRules
    {

        partial class CanonIRC3226 : IDeviceModel
        {
            private string _html;
            private string IpAdress = "";
            private string Community = "";
            private Trace _trace = null;
            public CanonIRC3226(string ip, string community)
            {
                this.IpAdress = ip;
                this.Community = community;

                if (_trace == null)
                {
                    // Every trace write in this class goes to this Trace, labelled "Canon C3226",
                    // under the configured TraceFolder.
                    _trace = new Trace(EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.TraceFolder, "Canon C3226");
                }

            }

            public string GetSerialNumber()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
                }
                catch { return string.Empty; }
                // The serial is traced only on a successful read; a thrown read returns an empty
                // string before reaching this line.
                _trace.Write("Nº de série: " + value);
                return value;
            }

            public bool GetIsColor()
            {
                string status1 = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.12.1.1.4.1.2");
                string status2 = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.12.1.1.4.1.3");
                string status3 = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.12.1.1.4.1.4");
                // Any non-empty reply among the three OIDs marks the device as color.
                if ((status1 != "" || status2 != "") || status3 != "")
                    return true;
                else
                    return false;
            }

            /// <summary>
            /// Blocks on the async web scrape via Result. Any exception it raises, such as a failed
            /// conversion of a toner cell, arrives here wrapped in an AggregateException.
            /// </summary>
            List<Supply> IDeviceModel.GetSuppliesList()
            {
                var html = GetWebSuppliesList().Result;
                if (html == null)
                    html = new List<Supply>();
                return html;
            }

            /// <summary>
            /// Drives the device's web login, then scrapes the page that follows for toner
            /// percentages. The order of steps matters because each wait guards the interaction
            /// after it.
            /// </summary>
            public async Task<List<Supply>> GetWebSuppliesList()
            {
                EVDEFEN.Commons.SettingsMFPM.Behavior.Settings_Canon canonConfig = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.Printer_Canon;

                _trace.Write("Iniciando no método...");
                string urlLogin = "http://" + IpAdress;
                _trace.Write("urlLogin: " + urlLogin);

                PuppeteerSharp.LaunchOptions options = new PuppeteerSharp.LaunchOptions();
                options.Headless = true;
                options.AcceptInsecureCerts = true;
                // The headless launch uses the browser located by Utils.FindBrowser and the shared
                // Utils.BrowserArgs. AcceptInsecureCerts lets it load a device page whose
                // certificate would otherwise be rejected.
                options.ExecutablePath = Utils.FindBrowser(string.Empty);
                options.Args = Utils.BrowserArgs;
                using (var browser = await PuppeteerSharp.Puppeteer.LaunchAsync(options))
                {
                    using (var page = await browser.NewPageAsync())
                    {
                        _trace.Write("Página criada! (" + page + ")");

                        // Networkidle2 returns once no more than two connections have been open
                        // for 500 ms. The two field waits below then confirm both login inputs
                        // exist before they are clicked.
                        await page.GoToAsync(urlLogin, PuppeteerSharp.WaitUntilNavigation.Networkidle2);

                        await page.WaitForSelectorAsync("#USERNAME");
                        await page.WaitForSelectorAsync("#PASSWORD_T");

                        await page.ClickAsync("#USERNAME");
                        // Each field is clicked, given a one-second pause, then typed into; the
                        // credentials come from the Printer_Canon settings.
                        await Task.Delay(1000);
                        await page.TypeAsync("#USERNAME", canonConfig.Login.ToString());

                        await page.ClickAsync("#PASSWORD_T");
                        await Task.Delay(1000);
                        await page.TypeAsync("#PASSWORD_T", canonConfig.Password.ToString());

                        await page.ClickAsync(".ButtonEnable");

                        // After the login button is clicked, the page is read only once
                        // document.readyState reports complete. If that takes over 30 seconds the
                        // wait throws a timeout and no list is returned.
                        await page.WaitForFunctionAsync("document.readyState === 'complete'", new PuppeteerSharp.WaitForFunctionOptions()
                        {
                            Timeout = 30000
                        });

                        var pageContent = await page.GetContentAsync();

                        var htmlDoc = new HtmlAgilityPack.HtmlDocument();
                        htmlDoc.LoadHtml(pageContent);

                        List<Supply> suppliesList = new List<Supply>();

                        Supply supplyBlack = new Supply();

                        Supply supplyCyan = new Supply();

                        Supply supplyMagenta = new Supply();

                        Supply supplyYellow = new Supply();

                        // The toner table is read by row position: rows 1 to 4 under the element
                        // with id tonerInfomationModule map to Cyan, Magenta, Yellow and Black in
                        // that order. The returned list follows that order, and a reordered table
                        // would mislabel colors.
                        var nodeCyanTonerLevel = htmlDoc.DocumentNode.SelectNodes("//*[@id='tonerInfomationModule']/table/tbody/tr[1]/td");
                        _trace.Write("nodeCyLvl: " + nodeCyanTonerLevel);

                        // HtmlAgilityPack's SelectNodes returns null when the XPath matches
                        // nothing, so a missing row is skipped and the list lacks that color. Only
                        // the first cell of a matched row is used.
                        if (nodeCyanTonerLevel != null)
                        {
                            // The cell text is trimmed and stripped of percent signs before
                            // conversion, so " 45% " becomes 45. Text that is still not an integer
                            // makes Convert.ToInt32 throw out of this method.
                            var cyanTonerLevel = nodeCyanTonerLevel[0].InnerHtml.Trim().Replace("%", "");
                            _trace.Write("Cyan: " + cyanTonerLevel);
                            supplyCyan.Description = "Cyan";
                            supplyCyan.Type = 6;
                            supplyCyan.ColorantValue = Enum_TonerTypes.Cyan;
                            supplyCyan.DateTimeRead = DateTime.Now;
                            supplyCyan.Percent = Convert.ToInt32(cyanTonerLevel);
                            suppliesList.Add(supplyCyan);
                        }

                        var nodeMagentaTonerLevel = htmlDoc.DocumentNode.SelectNodes("//*[@id='tonerInfomationModule']/table/tbody/tr[2]/td");
                        _trace.Write("nodeMgLvl: " + nodeMagentaTonerLevel);

                        if (nodeMagentaTonerLevel != null)
                        {
                            var magentaTonerLevel = nodeMagentaTonerLevel[0].InnerHtml.Trim().Replace("%", "");
                            _trace.Write("Magenta: " + magentaTonerLevel);
                            supplyMagenta.Description = "Magenta";
                            supplyMagenta.Type = 6;
                            supplyMagenta.ColorantValue = Enum_TonerTypes.Magenta;
                            supplyMagenta.DateTimeRead = DateTime.Now;
                            supplyMagenta.Percent = Convert.ToInt32(magentaTonerLevel);
                            suppliesList.Add(supplyMagenta);
                        }

                        var nodeYellowTonerLevel = htmlDoc.DocumentNode.SelectNodes("//*[@id='tonerInfomationModule']/table/tbody/tr[3]/td");
                        _trace.Write("nodeYlLvl: " + nodeYellowTonerLevel);

                        if (nodeYellowTonerLevel != null)
                        {
                            var yellowTonerLevel = nodeYellowTonerLevel[0].InnerHtml.Trim().Replace("%", "");
                            _trace.Write("Yellow: " + yellowTonerLevel);
                            supplyYellow.Description = "Yellow";
                            supplyYellow.Type = 6;
                            supplyYellow.ColorantValue = Enum_TonerTypes.Yellow;
                            supplyYellow.DateTimeRead = DateTime.Now;
                            supplyYellow.Percent = Convert.ToInt32(yellowTonerLevel);
                            suppliesList.Add(supplyYellow);
                        }

                        var nodeBlackTonerLevel = htmlDoc.DocumentNode.SelectNodes("//*[@id='tonerInfomationModule']/table/tbody/tr[4]/td");
                        _trace.Write("nodeBkLvl: " + nodeBlackTonerLevel);

                        if (nodeBlackTonerLevel != null)
                        {
                            var blackTonerLevel = nodeBlackTonerLevel[0].InnerHtml.Trim().Replace("%", "");
                            _trace.Write("Black: " + blackTonerLevel);
                            supplyBlack.Description = "Black";
                            supplyBlack.Type = 6;
                            supplyBlack.ColorantValue = Enum_TonerTypes.Black;
                            supplyBlack.DateTimeRead = DateTime.Now;
                            supplyBlack.Percent = Convert.ToInt32(blackTonerLevel);
                            suppliesList.Add(supplyBlack);
                        }

                        await browser.DisposeAsync();
                        await browser.CloseAsync();

                        return suppliesList;
                    }
                }
            }

            /// <summary>
            /// Total is read from one OID and mono from another; color is derived as their
            /// difference instead of being read.
            /// </summary>
            public List<Counter> GetCountersList()
            {
                _trace.Write("Iniciando no método...");
                List<Counter> listCounter = new List<Counter>();

                bool result = false;
                int _color = 0;
                int _mono = 0;
                int _scan = 0;
                int _totalClicks = 0;

                Counter counterGeneral = new Counter(CounterType.General);

                result = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out _totalClicks);

                if (result)
                {
                    counterGeneral.Total = _totalClicks;
                    _trace.Write("Contador total:" + counterGeneral.Total.ToString());
                }

                result = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.11.2.1.1.3.5"), out _mono);
                if (result)
                {
                    counterGeneral.Mono = _mono;
                    _trace.Write("Contador mono:" + counterGeneral.Mono.ToString());
                }

                // With total 5000 and mono 3200, color becomes 1800. If the total read failed,
                // Total keeps whatever the Counter constructor set, and the difference follows
                // from that.
                counterGeneral.Color = counterGeneral.Total - counterGeneral.Mono;
                _trace.Write("Contador color:" + counterGeneral.Color.ToString());

                // The counter is returned only when all three values are above zero. A device
                // whose mono equals its total, giving color 0, therefore yields an empty list.
                if (counterGeneral.Total > 0 && counterGeneral.Mono > 0 && counterGeneral.Color > 0)
                {
                    _trace.Write("Entrou no if final do contador geral");
                    listCounter.Add(counterGeneral);
                }

                return listCounter;
            }

            public string GetFirmware()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.3.1");
                    // Returns the seventh semicolon-separated field with "VER:" removed; fewer
                    // than seven fields throws, and the catch returns an empty string.
                    if (value.Trim() != "")
                        value = value.Split(new char[] { ';' })[6].Replace("VER:", "");
                }
                catch { return string.Empty; }
                return value;
            }

            public bool GetIsScan()
            {
                return false;
            }

            public string GetMacAdress()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.3.1.13.0");
                }
                catch { return string.Empty; }
                return value;
            }

            public string LoadModel()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.5.1.1.16.1");
                }
                catch { return string.Empty; }
                return value;
            }

            /// <summary>
            /// Always returns false and never sets nivel or status, so callers get no alert level
            /// for this model.
            /// </summary>
            public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
            {
                return false;
            }
        }
    }
}
