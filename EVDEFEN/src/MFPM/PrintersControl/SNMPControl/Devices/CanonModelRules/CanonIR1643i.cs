/*
 * Reads a Canon multifunction device in two ways. Snmp.ReadOID supplies counters, firmware, serial
 * number, MAC address and model name, and a headless browser driven by PuppeteerSharp supplies
 * device status and toner level. Both browser methods log into the device's web page with the
 * login and password from the shared Canon settings, then read one element located by XPath. The
 * synchronous interface methods block on the asynchronous ones with .Result, and status results
 * come back through the _webNivel and _webStatus fields rather than through parameters. Progress
 * is written to a Trace log created in the constructor.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.Commons.SettingsMFPM.Behavior;
using EVDEFEN.MFPM.Class;
using PuppeteerSharp;
using PuppeteerSharp.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.CanonModelRules
{
    public class CanonIR1643i : IDeviceModel
    {
        #region Fields
        private string IpAdress = "";
        private string Community = "";
        /// <summary>
        /// Trace log named "Canon IR1643" in the configured trace folder; the constructor creates
        /// it once per instance.
        /// </summary>
        private Trace _trace = null;
        /// <summary>
        /// Last level and message found by GetWebStatusDeviceAsync. GetStatusDevice copies them
        /// into its ref parameters after the task succeeds.
        /// </summary>
        private Enum_AlertsLevels _webNivel;
        private string _webStatus = "";
        /// <summary>
        /// Canon settings taken from the Settings_MFPM singleton when the instance is built; their
        /// Login and Password are typed into the web login form.
        /// </summary>
        Settings_Canon canonConfig = Settings_MFPM.Instance.Printer_Canon;
        #endregion

        #region Constructor
        public CanonIR1643i(string ip, string community, string model="")
        {
            IpAdress = ip;
            Community = community;
            if (_trace == null)
            {
                _trace = new Trace(Settings_MFPM.Instance.TraceFolder, "Canon IR1643");
            }
        }
        #endregion


        /// <summary>
        /// Returns a General counter and a Scan counter, each only when its value parses to more
        /// than zero. The model string selects the page-count OID: "MF440 Series" and "MF450
        /// Series" read one OID, and every other model reads a vendor OID. LoadModel queries SNMP
        /// for each comparison, so up to two model reads can happen before the counter read.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> listCounter = new List<Counter>();
            Counter general = new Counter(CounterType.General);
            Counter scan = new Counter(CounterType.Scan);
            int totalMonoPage = 0;
            int totalScanPage = 0;
            bool r=false;
            bool s = false;
            if (LoadModel() == "MF440 Series" || LoadModel() == "MF450 Series")
            {
                r = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalMonoPage);
            }
            else
            {
                r = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1602.1.11.1.3.1.4.101"), out totalMonoPage);
            }
            if (r)
            {
                general.Mono = totalMonoPage;
                general.Total = totalMonoPage;
            }


            if (general.Mono > 0)
                listCounter.Add(general);

            // Scan pages come from a separate vendor OID and fill both Mono and Total of the Scan
            // counter.
            s = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1602.1.11.2.1.1.3.31"), out totalScanPage);
            if (s)
            {
                scan.Mono = totalScanPage;
                scan.Total = totalScanPage;
            }
            if (scan.Total > 0)
            {
                listCounter.Add(scan);

            }
                

            return listCounter;
        }

        /// <summary>
        /// Takes the seventh ';'-separated field and removes "VER:". A short reply or a failed read
        /// gives an empty string.
        /// </summary>
        public string GetFirmware()
        {
            string firmware = "";
            try
            {
                firmware = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.3.1");
                if (firmware.Trim() != "")
                    firmware = firmware.Split(new char[] { ';' })[6].Replace("VER:", "");
            }
            catch
            {
                return String.Empty;
            }

            return firmware;

        }

        /// <summary>
        /// This model is always reported as monochrome, and GetIsScan below always reports no scan
        /// capability.
        /// </summary>
        public bool GetIsColor()
        {
            return false;

        }

        public bool GetIsScan()
        {
            return false;
        }

        public string GetMacAdress()
        {
            string macAdress = "";
            try
            {
                macAdress = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1602.1.3.1.13.0");
            }catch
            {
                return String.Empty;
            }
            return macAdress;
        }

        /// <summary>
        /// Returns the raw SNMP serial string, or an empty string if the read throws.
        /// </summary>
        public string GetSerialNumber()
        {
            string serialNumber = "";
            try
            {
                serialNumber = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
            }
            catch
            {
                return String.Empty;
            }

            return serialNumber;
        }
       
        /// <summary>
        /// Blocks on the browser check. A failure inside the task arrives through .Result as an
        /// AggregateException and turns into false. On success the ref parameters receive the
        /// cached _webNivel and _webStatus; when the task returns false they keep the caller's
        /// values. Only AggregateException is caught, so any other exception reaches the caller.
        /// </summary>
        public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
        {
            _trace.Write("nivel: " + nivel.ToString());
            _trace.Write("status: " + status);
            Enum_AlertsLevels tempNivel = nivel;
            string tempStatus = status;
            GetWebStatusDeviceAsync(tempNivel, status);
            bool finalResult;
            try
            {
                finalResult = GetWebStatusDeviceAsync(tempNivel, status).Result;
            }
            catch (AggregateException)
            {
                finalResult = false;
            }
            if (finalResult)
            {
                nivel = _webNivel;
                status = _webStatus;
                return true;
            }else
              return false;
        }

        /// <summary>
        /// Launches a headless browser that accepts invalid certificates, opens the device root
        /// over HTTP and logs in. All three form elements must appear before any click, and each
        /// field gets a two-second pause. After submitting the form it waits for the status icon in
        /// the device status module. "/media/sg_wrn.png" gives Yellow "Warning",
        /// "/media/sg_err.png" gives Red "CriticalError", and any other icon gives Green "OK". When
        /// the XPath finds nothing it returns false without touching the cached fields.
        /// </summary>
        public async Task<bool> GetWebStatusDeviceAsync(Enum_AlertsLevels nivel, string status)
        {
            _trace.Write("Iniciando no método...");
            string urlLogin = "http://" + IpAdress;
            using (var browser = await Puppeteer.LaunchAsync(new LaunchOptions() { Headless = true, AcceptInsecureCerts = true, ExecutablePath = Utils.FindBrowser(string.Empty), Args = Utils.BrowserArgs }))
            {
                using (var page = await browser.NewPageAsync())
                {
                    _trace.Write("Página criada! (" + page?.ToString()+")");
                    await page.GoToAsync(urlLogin);
                    await page.WaitForSelectorAsync("#i0012A");
                    await page.WaitForSelectorAsync("#i0014");
                    await page.WaitForSelectorAsync("#i0016");
                    await page.ClickAsync("#i0012A");
                    await Task.Delay(2000);
                    await page.ClickAsync("#i0014");
                    await page.TypeAsync("#i0014", canonConfig.Login.ToString());
                    await Task.Delay(2000);
                    await page.ClickAsync("#i0016");
                    await page.TypeAsync("#i0016", canonConfig.Password.ToString());
                    await Task.Delay(2000);
                    await page.ClickAsync("#submitButton");
                    string xpath = "";
                    xpath = "//*[@id=\"deviceStatusModule\"]/table/tbody/tr[1]/td/span[1]/img/@src";
                    await page.WaitForXPathAsync(xpath);
                    var elementHandle = await page.XPathAsync(xpath);
                    string statusIcon = "";

                    if (elementHandle.Length != 0)
                    {
                        // The XPath selects the src attribute node itself, so its "value" property
                        // holds the icon path; a null result becomes an empty string and falls
                        // through to Green.
                        statusIcon = await (await elementHandle[0].GetPropertyAsync("value")).JsonValueAsync<string>() ?? "";
                        if (statusIcon.Contains("/media/sg_wrn.png"))
                        {
                            status = "Warning";
                            nivel = Enum_AlertsLevels.Yellow;                          
                        }
                        else if (statusIcon.Contains("/media/sg_err.png"))
                        {
                            status = "CriticalError";
                            nivel = Enum_AlertsLevels.Red;
                        }
                        else
                        {
                            status = "OK";
                            nivel = Enum_AlertsLevels.Green;
                            
                        }
                    }
                    else
                        return false;
                    // The parameters are passed by value, so the result is kept in fields for
                    // GetStatusDevice to copy.
                    _webNivel = nivel;
                    _webStatus = status;
                    await browser.DisposeAsync();
                    await browser.CloseAsync();
                    return true;
                }
            }
        }

        /// <summary>
        /// Explicit interface implementation that blocks on the browser read. A null result is
        /// replaced by an empty list, and exceptions from the task surface as AggregateException.
        /// </summary>
        List<Supply> IDeviceModel.GetSuppliesList()
        {
            List<Supply> listSupply = GetWebSuppliesList().Result;
            _trace.Write("webResult: " + listSupply?.ToString());
            if (listSupply == null)
                listSupply = new List<Supply>();
            return listSupply;

        }
        /// <summary>
        /// Logs in the same way as GetWebStatusDeviceAsync, then reads the text of the toner cell
        /// in the toner information module. Text containing "-%" adds no supply, so the list comes
        /// back empty. Otherwise the percent sign is removed and the rest converted, so "45%"
        /// becomes a Black supply of type 6 at 45. Text that is still not a number makes
        /// Convert.ToInt32 throw out of the method.
        /// </summary>
        public async Task<List<Supply>> GetWebSuppliesList()
        {
            _trace.Write("Iniciando no método gwsl...");           
            string urlLogin = "http://" + IpAdress;
            using (var browser = await Puppeteer.LaunchAsync(new LaunchOptions() { Headless = true, AcceptInsecureCerts = true, ExecutablePath = Utils.FindBrowser(string.Empty), Args = Utils.BrowserArgs }))
            {
                using (var page = await browser.NewPageAsync())
                {
                    _trace.Write("Página criada! (" + page?.ToString() + ")");
                    await page.GoToAsync(urlLogin);
                    await page.WaitForSelectorAsync("#i0012A");
                    await page.WaitForSelectorAsync("#i0014");
                    await page.WaitForSelectorAsync("#i0016");
                    await page.ClickAsync("#i0012A");
                    await Task.Delay(2000);
                    await page.ClickAsync("#i0014");
                    await page.TypeAsync("#i0014", canonConfig.Login.ToString());
                    await Task.Delay(2000);
                    await page.ClickAsync("#i0016");
                    await page.TypeAsync("#i0016", canonConfig.Password.ToString());
                    await Task.Delay(2000);
                    await page.ClickAsync("#submitButton");
                    List<Supply> suppliesList = new List<Supply>();
                    Supply supplyBlack = new Supply();
                    string xpath = "";                   
                    xpath = "//*[@id=\"tonerInfomationModule\"]/table/tbody/tr/td[2]";
                    await page.WaitForXPathAsync(xpath);
                    var elementHandle = await page.XPathAsync(xpath);
                    _trace.Write("Black gwsl: " + (elementHandle.Length != 0 ? elementHandle[0]?.ToString() : ""));
                    string insumo = "";
                    if (elementHandle.Length != 0)
                    {
                        _trace.Write("achou na busca gwsl");
                        insumo = await (await elementHandle[0].GetPropertyAsync("textContent")).JsonValueAsync<string>() ?? "";
                        if (insumo.Contains("-%"))
                        {
                            _trace.Write("gwsl: nivel do insumo era -%");
                            insumo = "0";
                        }
                        else
                        {
                            supplyBlack.Description = "Black";
                            supplyBlack.Type = 6;
                            supplyBlack.ColorantValue = Enum_TonerTypes.Black;
                            supplyBlack.DateTimeRead = DateTime.Now;
                            supplyBlack.Percent = Convert.ToInt32(insumo.Replace("%", "").Trim());
                            suppliesList.Add(supplyBlack);
                            _trace.Write("gwsl: finalizou a busca");
                        }
                    }
                    await browser.DisposeAsync();
                    await browser.CloseAsync();
                    return suppliesList;
                    
                }
            }

        }

        /// <summary>
        /// Returns the raw SNMP model string that GetCountersList compares with "MF440 Series" and
        /// "MF450 Series", or an empty string if the read throws.
        /// </summary>
        public string LoadModel()
        {
            string firmware = "";
            try
            {
                firmware = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.5.1.1.16.1");
            }
            catch
            {
                return String.Empty;
            }

            return firmware;
        }


    }
}
