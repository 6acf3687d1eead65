using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.Class;
using PuppeteerSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// The CanonIPF780 class is used to represent a specific model of plotter that is manufactured by Canon.
    /// </summary>
    /// <seealso cref="EVDEFEN.MFPM.PrintersControl.SNMPControl.IDeviceModel" />
    public partial class CanonIPF780 : IDeviceModel
    {
        //
        // Attributes
        //

        /// <summary>
        /// The current IP address of the printer.
        /// </summary>
        private string IpAddress = "";

        /// <summary>
        /// The website url with counters information.
        /// </summary>
        private string UrlCounters = "";

        /// <summary>Helper class to output informations.</summary>
        private Trace Trace = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CanonIPF780" /> class.
        /// </summary>
        /// <param name="ip">The IP of machine.</param>
        /// <param name="community">The community SNMP.</param>
        /// <param name="trace">The trace.</param>
        public CanonIPF780(string ip, string community, Trace trace)
        {
            Trace = trace;
            IpAddress = ip;
            trace.Write("teste CANONIPF780");
            Trace.Write("teste 2 CANONIPF780");
        }

        /// <summary>
        /// Get counters from website.
        /// </summary>
        /// <returns>How much copies the plotter printed.</returns>
        private async Task<List<Counter>> GetWebCounters()
        {
            Trace.Write("teste foi?");
            Trace.Write("teste foi? 2");
            List<Counter> listCounter = new List<Counter>();

            string url = "http://" + IpAddress + "/pages/_equpusr.htm";
            Trace.Write("url: " + url);

            var general = new Counter(CounterType.General);

            // Headless launch of the installed browser with certificate errors ignored, so the
            // devices' HTTPS pages and self-signed certificates do not stop navigation.
            var browserCreateOptions = new LaunchOptions
            {
                Headless = true,
                AcceptInsecureCerts = true,
                Devtools = false,
                ExecutablePath = Utils.FindBrowser(string.Empty),
                Args = Utils.BrowserArgs
            };

            using (var browser = await Puppeteer.LaunchAsync(browserCreateOptions))
            {
                using (var page = await browser.NewPageAsync())
                {
                    Trace.Write("page: " + page?.ToString());

                    // Waits five seconds before navigating, which gives the new page time to
                    // settle.
                    await Task.Delay(5000);

                    await page.GoToAsync(url);
                    var pageList = await page.Browser.PagesAsync();
                    IPage nextPage = null;

                    // nextPage is assigned only when the opened page has moved off about:blank;
                    // otherwise it stays null.
                    foreach (var pageItem in pageList)
                    {
                        if (page.Url != "about:blank")
                        {
                            nextPage = page;
                            break;
                        }
                    }


                    Trace.Write("passou o foreach");
                    // Waits another five seconds so the counter table has time to render before it
                    // is queried.
                    await Task.Delay(5000);


                    Trace.Write("vai entrar no totalMonoLine");
                    // The selector is tied to the page layout: the bold element in the third cell
                    // of the fifth row of the second table. It returns the innerHTML of every
                    // match, in document order.
                    string[] totalMonoLine = await nextPage.QuerySelectorAllHandleAsync(@"#contents > table.corner_tl > tbody > tr > td > table:nth-child(2) > tbody > tr:nth-child(5) > td:nth-child(3) > b")
                    .EvaluateFunctionAsync<string[]>("elements => elements.map(el => el.innerHTML)");
                    Trace.Write("totalMonoLine[0] = " + totalMonoLine[0]);
                    Trace.Write("totalMonoLine.Length = " + totalMonoLine.Length);
                    Trace.Write("general.Total = " + general.Total);

                    // Keeps only the digits, so "12,345" becomes "12345"; a cell with no digits
                    // yields an empty string, and then no counter is returned.
                    String number = GetNumbers(totalMonoLine[0]);
                    Trace.Write("number = " + number);
                    if (number != "")
                    {
                        general.Mono = (Convert.ToInt32(number));

                        // Total always takes the same value as Mono, because this page exposes a
                        // single counter.
                        general.Total = Convert.ToInt32(number);
                        listCounter.Add(general);
                    }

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

            Trace.Write("listCounter1: " + listCounter?.ToString());
            Trace.Write("listCounter2: " + listCounter?.ToString());
            return listCounter;
        }

        public List<Counter> GetCountersList()
        {
            Trace.Write("linha 118");
            
            // .Result blocks the caller until the browser scrape finishes. Failures surface here
            // wrapped in an AggregateException.
            var listCounter = GetWebCounters().Result;
            Trace.Write("listCounter: " + listCounter?.ToString());

            // Guarantees callers a list, never null.
            if (listCounter == null) listCounter = new List<Counter>();
            Trace.Write("linha 123");
            Trace.Write("linha 124");
            return listCounter;


        }

        public string GetFirmware()
        {
            Trace.Write("chegou? linha 130");

            var firmware = "";

            return firmware;


        }

        public string GetSerialNumber()
        {
            Trace.Write("chegou? linha 153");
            var serial = string.Empty;
            try
            {
                // Reads the serial from a Canon enterprise OID with the community "public",
                // whatever community was passed to the constructor.
                serial = Snmp.ReadOID(IpAddress, "public", ".1.3.6.1.4.1.1602.1.2.1.8.1.3.1.1");

                return serial;
            }
            catch
            {
                // Any SNMP failure returns an empty string instead of throwing.
                return serial;
            }
        }

        /// <summary>
        /// Gets device status.
        /// </summary>
        /// <param name="nivel">Level from alert.</param>
        /// <param name="status">Status from device.</param>
        /// <returns>
        /// True, if get device status.
        /// False, if have any error.
        /// </returns>
        public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
        {
            Trace.Write("chegou? linha 161 - true");
            // Always reports success and leaves nivel and status unchanged.
            return true;
        }



        /// <summary>
        /// Any answer on colorant entries 2 to 4 marks the plotter as color. Like the serial, it is
        /// read with the community "public".
        /// </summary>
        public bool GetIsColor()
        {
            for (int i = 2; i <= 4; i++)
            {
                if (Snmp.ReadOID(IpAddress, "public", ".1.3.6.1.2.1.43.12.1.1.4.1." + i) != "")
                    return true;
            }
            return false;
        }

        public bool GetIsScan()
        {
            return false;
        }

        public string GetMacAdress()
        {
            try
            {
                return Snmp.ReadOID(IpAddress, "public", ".1.3.6.1.4.1.1602.1.3.1.13.0");
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The ink tanks of the Printer MIB supplies table, rows 1, 2, … up to the first empty
        /// description; the color is taken from the description.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> supplies = new List<Supply>();
            for (int i = 1; i <= 16; i++)
            {
                string description = Snmp.ReadOID(IpAddress, "public", ".1.3.6.1.2.1.43.11.1.1.6.1." + i);
                if (string.IsNullOrEmpty(description)) break;
                int max, level;
                Supply supply = new Supply();
                supply.Description = description;
                supply.MaxCapacity = int.TryParse(Snmp.ReadOID(IpAddress, "public", ".1.3.6.1.2.1.43.11.1.1.8.1." + i), out max) ? max : -2;
                supply.Level = int.TryParse(Snmp.ReadOID(IpAddress, "public", ".1.3.6.1.2.1.43.11.1.1.9.1." + i), out level) ? level : -2;
                string color = description.ToLower();
                if (color.Contains("black")) supply.ColorantValue = Enum_TonerTypes.Black;
                else if (color.Contains("cyan")) supply.ColorantValue = Enum_TonerTypes.Cyan;
                else if (color.Contains("magenta")) supply.ColorantValue = Enum_TonerTypes.Magenta;
                else if (color.Contains("yellow")) supply.ColorantValue = Enum_TonerTypes.Yellow;
                if (supply.MaxCapacity != 0) supply.CalcStatusSupply();
                supply.DateTimeRead = DateTime.Now;
                supplies.Add(supply);
            }
            return supplies;
        }

        public string LoadModel()
        {
            try
            {
                return Snmp.ReadOID(IpAddress, "public", ".1.3.6.1.2.1.43.5.1.1.16.1");
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Filters the input down to its digit characters. A null input throws.
        /// </summary>
        static string GetNumbers(string input)
        {
            return new string(input.Where(c => char.IsDigit(c)).ToArray());
        }
    }
}
