/*
 * Reads a Canon device's page counters by driving its HTTPS web interface in a headless browser.
 * Firmware, colour capability, MAC address, serial number, model name and a status word come over
 * SNMP through Snmp.ReadOID. GetCountersList blocks on GetWebCounters, which clicks through a
 * fixed sequence of screens with five-second pauses between them, reads three counter elements,
 * logs out and disposes the pages and browser. The SNMP methods do not depend on each other or on
 * the browser session, and supplies and toner levels come back empty.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Class;
using PuppeteerSharp;
using PuppeteerSharp.Input;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.CanonModelRules
{
    public class CanonMB5100Series : IDeviceModel
    {
        #region Fields
        private string IpAdress = "";
        private string Community = "";
        #endregion

        #region Constructor
        public CanonMB5100Series(string ip, string community)
        {
            IpAdress = ip;
            Community = community;
        }
        #endregion


        /// <summary>
        /// Blocks on the browser read. A null result becomes an empty list, while failures inside
        /// the task propagate as AggregateException.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> listCounter = GetWebCounters().Result;
           
            if (listCounter == null)
                listCounter = new List<Counter>();
            return listCounter;
        }
        /// <summary>
        /// Builds one General counter. Each selector step waits for its element before clicking,
        /// and fixed delays between steps give the interface time to change screens.
        /// </summary>
        private async Task<List<Counter>> GetWebCounters()
        {
            List<Counter> listCounter = new List<Counter>();
            string url = "https://" + IpAdress;
            Counter general = new Counter(CounterType.General);
            using (var browser = await Puppeteer.LaunchAsync(new LaunchOptions() { Headless = true, AcceptInsecureCerts = true, Devtools = false, ExecutablePath = Utils.FindBrowser(string.Empty), Args = Utils.BrowserArgs }))
            {
                using (var page = await browser.NewPageAsync())
                {
                    await Task.Delay(5000);
                    await page.GoToAsync(url);
                    var pageList = await page.Browser.PagesAsync();
                    IPage nextPage = null;
                    // Each pass checks page.Url, so nextPage becomes page once the opened page is
                    // no longer about:blank. If the page is still blank, nextPage stays null and
                    // the wait below throws a NullReferenceException.
                    foreach (var pageItem in pageList)
                    {
                        if(page.Url!="about:blank")
                        {
                            nextPage = page;
                            break;
                        }
                    }
                    await Task.Delay(5000);
                    await nextPage.WaitForSelectorAsync("#logonBtnScreen_1020");
                    await nextPage.ClickAsync("#logonBtnScreen_1020");
                    await Task.Delay(5000);
                    await nextPage.WaitForSelectorAsync("#Top06Screen_1000");
                    await nextPage.ClickAsync("#Top06Screen_1000");
                    
                    await Task.Delay(5000);
                    await nextPage.WaitForSelectorAsync("#List00Screen_8200");
                    await nextPage.ClickAsync("#List00Screen_8200");
                   

                    await Task.Delay(5000);
                    // Each query returns the innerHTML of every matching element, and only the
                    // first entry is converted. A null array is skipped, but an empty array makes
                    // the [0] index throw.
                    var totalMonoLine = await nextPage.QuerySelectorAllHandleAsync("#DCnt01Screen_8210").EvaluateFunctionAsync<string[]>("elements => elements.map(el => el.innerHTML)");
                    var totalColorLine = await nextPage.QuerySelectorAllHandleAsync("#DCnt02Screen_8210").EvaluateFunctionAsync<string[]>("elements => elements.map(el => el.innerHTML)");
                    var totalDoisladosLine = await nextPage.QuerySelectorAllHandleAsync("#DCnt06Screen_8210").EvaluateFunctionAsync<string[]>("elements => elements.map(el => el.innerHTML)");

                    if (totalMonoLine != null)
                    {
                        general.Mono = Convert.ToInt32(totalMonoLine[0]);
                    }
                    if (totalColorLine != null)
                    {
                        general.Color = Convert.ToInt32(totalColorLine[0]);

                    }
                    if (totalDoisladosLine != null)
                    {
                        general.Doislados = Convert.ToInt32(totalDoisladosLine[0]);
                    }
                    // Two-sided pages are added into Mono before Total is formed: Mono 100, Color
                    // 40 and Doislados 10 give Mono 110 and Total 150.
                    general.Mono = general.Mono + general.Doislados;
                    general.Total = general.Mono + general.Color; 
                    listCounter.Add(general);
                    // Logs out of the web interface, then disposes and closes the pages and the
                    // browser.
                    await Task.Delay(5000);
                    await nextPage.WaitForSelectorAsync("#logOut");
                    await nextPage.ClickAsync("#logOut");
                    await Task.Delay(3000);                  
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
                    firmware = firmware.Split(new char[] {';'})[6].Replace("VER:","");
            }
            catch
            {
                return String.Empty;
            }

            return firmware;
              
        }

        /// <summary>
        /// Reports colour when the first two OIDs both return non-empty strings, or when the third
        /// one does.
        /// </summary>
        public bool GetIsColor()
        {
            string r1 = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.12.1.1.4.1.2");
            string r2 = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.12.1.1.4.1.3");
            string r3 = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.12.1.1.4.1.4");

            if ((r1 != "" && r2 != "") || r3 != "")
                return true;
            else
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
            }
            catch
            {
                return String.Empty;
            }
            return macAdress;


        }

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
        /// Reads the same OID as GetSerialNumber and checks for "running", "alert" and "warning" in
        /// that order, so a value containing both "running" and "alert" gives Green "OK". When none
        /// of the words appears, the ref values stay as passed. Returns false only if the SNMP read
        /// throws.
        /// </summary>
        public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
        {
            string Line = "";
            try
            {
                Line = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
            }
            catch
            {
                return false;
            }

            if (Line.Contains("running"))
            {
                nivel = Enum_AlertsLevels.Green;
                status = "OK";
            }
            else if (Line.Contains("alert"))
            {
                nivel = Enum_AlertsLevels.Red;
                status = "";

            }else if(Line.Contains("warning"))
            {
                nivel = Enum_AlertsLevels.Yellow;
                status = "";

            }
           
            return true;
            
        }

        public List<Supply> GetSuppliesList()
        {
            return new List<Supply>();
            
        }
        
        /// <summary>
        /// Returns an empty TonerLevels object without reading the device.
        /// </summary>
        public TonerLevels GetTonerLevel()
        {
            return new TonerLevels();

        }

        /// <summary>
        /// Returns the raw SNMP model string, or an empty string if the read throws.
        /// </summary>
        public string LoadModel()
        {
            string firmware = "";
            try
            {
                firmware = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.2.1");
            }
            catch
            {
                return String.Empty;
            }
            
            return firmware;
        }


    }
}
