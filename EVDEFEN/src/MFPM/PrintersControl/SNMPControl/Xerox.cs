/*
 * Reads page counters, supply levels, the serial number and capability flags from one
 * manufacturer's printers over SNMP, extending the shared Device base. Several public methods
 * switch on the lowercased Model string. A listed model gets a dedicated rules object built from
 * IPAddress and Community. Any other model, or a rules object that yields nothing, falls back to
 * generic SNMP reads here or in the base class. The generic counter path first walks the standard
 * hrDeviceDescr table (HOST-RESOURCES-MIB) to learn which device index holds the copy, fax,
 * internet fax and scan functions, then builds vendor counter OIDs from those indexes. Results are
 * kept in inherited fields such as _countersList, _suppliesList and _tonerLevels, and read
 * failures are mostly caught and reported as text appended to FeedBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules;
using XeroxModelsRules = EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class Xerox : Device
    {
        /// <summary>
        /// Backing field for Trace. It is public, so outside code can assign it directly, and any
        /// non-null value skips the lazy setup in the getter.
        /// </summary>
        public Trace _trace;
        public Trace Trace
        {
            get
            {
                // Lazy setup on first access: the trace manager is initialised with a fixed
                // configuration path, then a trace instance is fetched whose name ends with this
                // device's IP address.
                if (_trace == null)
                {
                    TraceManager.Initialize(@"SOFTWARE\EVDEFEN\MFPM");
                    _trace = TraceManager.GetInstance(TraceFolder, "Device - Root - " + IPAddress.ToString());
                }
                return _trace;
            }
        }

        /// <summary>
        /// Counter rules object chosen from the model in GetCountersList. While it is null, that
        /// method uses the generic OID reads in GetCountersListDefault instead.
        /// </summary>
        private IXeroxCounterBehavior _iXeroxCounterBehavior;

        public Xerox()
        {
            // The manufacturer is set here rather than detected, since every instance of this
            // class stands for the same vendor.
            base.Manufacturer = Enum_Manufacturers.Xerox;
        }
        /// <summary>
        /// Dispatches on the model string. Matching goes through ToLower, so any casing of a listed
        /// string selects the same rules class, and some strings share one class. A null Model
        /// throws here before any SNMP read is made.
        /// </summary>
        public override List<Counter> GetCountersList()
        {
            _countersList = new List<Counter>();

            switch (base.Model.ToLower())
            {
                case "phaser 3200mfp":
                case "phaser 3250":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxPhaser3200MFP(IPAddress, Community);
                    break;
                case "phaser 3635mfp":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxPhaser3635MFP(IPAddress, Community);
                    break;
                case "docucolor 1632":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxDocuColor1632(IPAddress, Community);
                    break;
                case "phaser 3160":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxPhaser3160(IPAddress, Community);
                    break;
                case "phaser 6300dn":
                case "phaser 6300n":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxPhaser6300DN(IPAddress, Community);
                    break;
                case "phaser 8560dn":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxPhaser8560DN(IPAddress, Community);
                    break;
                case "phaser 8860":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxPhaser8860(IPAddress, Community);
                    break;
                case "phaser 4510n":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxPhaser4510N(IPAddress, Community);
                    break;
                case "workcentre 24":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxWorkCentre24(IPAddress, Community);
                    break;
                case "workcentre 7132":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxWorkCentre7132(IPAddress, Community);
                    break;
                case "workcentre 7232": 
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxWorkCentre7232(IPAddress, Community);
                    break;
                case "workcentre 4150":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxWorkCentre4150(IPAddress, Community);
                    break;
                case "workcentre m20i":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxWorkCentreM20i(IPAddress, Community);
                    break;
                case "workcentre pro 238":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxWorkCentrePro238(IPAddress, Community);
                    break;
                case "workcentre pro 35":
                    _iXeroxCounterBehavior = new XeroxModelsRules.XeroxWorkCentrePro35(IPAddress, Community);
                    break;
                case "colorqube 8570dn":
                    _iXeroxCounterBehavior = new XeroxModelsRules.ColorQube8570(IPAddress, Community);
                    break;
            }

            // No listed model matched, so the generic reader, which derives sub-unit indexes from
            // the device table, produces the list.
            if (_iXeroxCounterBehavior == null)
            {
                _countersList = GetCountersListDefault();
                return _countersList;
            }

            _countersList = _iXeroxCounterBehavior.GetCountersList();
            
            // An empty list from the model rules counts as a failed read. The thread id and a
            // message are appended to FeedBack, and the generic reader is tried as a second
            // attempt.
            if (_countersList.Count == 0)
            {
                base.FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contadores específicos Xerox.";
                _countersList = GetCountersListDefault();
                return _countersList;
            }
            
            return _countersList;
        }

        /// <summary>
        /// Generic counter reader. It learns sub-unit indexes from the device table, then for each
        /// counter type reads vendor OIDs of the form
        /// ...13.2.1.6.&lt;subunit&gt;.20.&lt;column&gt;. It sums the parts that parse as int and
        /// adds the counter only when its Total is positive. A part that fails to parse leaves the
        /// field at its earlier value; the main parts then append a message to FeedBack, while the
        /// extra parts fail silently.
        /// </summary>
        private List<Counter> GetCountersListDefault()
        {
            _countersList = new List<Counter>();
            bool isParsed = false;
            int counterValue = 0;
            //[i]:0=Copy;1=Fax;2=FaxInternet;3=Scanner;4=FaxOther
            string[] subUnits = new string[6];
            // subUnit stays fixed at "1". General, print, A3, A3 print and color-level counters
            // are read under index 1, while copy, fax and scan counters use the indexes found by
            // GetSubUnit.
            string subUnit = "1";
            string copySubUnit = string.Empty;
            string faxSubUnit = string.Empty;
            string faxInternetSubUnit = string.Empty;
            string scanSubUnit = string.Empty;
            string faxOtherSubUnit = string.Empty;

            // Column OID of the standard hrDeviceDescr table. GetSubUnit walks its rows to map
            // each function description to a device index.
            string subUnitString = "1.3.6.1.2.1.25.3.2.1.3";

            // Must run before any counter read below, because the copy, fax and scan OIDs are
            // built from the returned index strings.
            subUnits = GetSubUnit(subUnitString);

            subUnit = "1";
            copySubUnit = subUnits[0];
            faxSubUnit = subUnits[1];
            faxInternetSubUnit = subUnits[2];
            scanSubUnit = subUnits[3];
            faxOtherSubUnit = subUnits[4];

            //Impressões e Cópias generico xerox
            var counter = new Counter(CounterType.General);
            // Total comes from the standard Printer MIB lifetime marker count for marker 1. Mono
            // is first set equal to it, so a device without the vendor mono column still reports a
            // mono figure.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out counterValue);
            if (isParsed)
            {
                counter.Total = counterValue;
                counter.Mono = counter.Total;
            }
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador geral Xerox.";

            // When this parses, Mono is replaced by the vendor value while Total keeps the
            // standard count. For this counter type Total is never recomputed from Mono and Color,
            // unlike the types below.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.34"), out counterValue);
            if (isParsed)
                counter.Mono = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador geral mono Xerox.";

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.33"), out counterValue);
            if (isParsed)
                counter.Color = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador geral color Xerox.";

            // Only counters with a positive Total are reported, so a group the device answers with
            // nothing or zero is left out of the list.
            if (counter.Total > 0)
                _countersList.Add(counter);

            //Impressões xerox
            counter = new Counter(CounterType.Print);
            // Print Mono is the sum of three vendor columns and Color the sum of two; a part that
            // fails to parse is skipped rather than added. Example: mono parts 100, 5 and an
            // unreadable third give Mono 105; color parts 40 and 2 give Color 42, so Total is 147.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.7"), out counterValue);
            if (isParsed)
                counter.Mono = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de impressão mono Xerox.";

            // This column and the next add onto whatever Mono holds, so they accumulate on top of
            // the first mono part.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.73"), out counterValue);
            if (isParsed)
                counter.Mono = counter.Mono + counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.74"), out counterValue);
            if (isParsed)
                counter.Mono = counter.Mono + counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.29"), out counterValue);
            if (isParsed)
                counter.Color = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de impressão color Xerox.";

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.72"), out counterValue);
            if (isParsed)
                counter.Color = counter.Color + counterValue;

            // Total is rebuilt from the parts here, so for this type Total always equals Mono plus
            // Color when the counter is added.
            counter.Total = counter.Mono + counter.Color;
            
            if (counter.Total > 0)
                _countersList.Add(counter);

            //Copias xerox
            counter = new Counter(CounterType.Copy);
            // Copy counters use the copy sub-unit found by GetSubUnit instead of the fixed index
            // 1.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copySubUnit + ".20.3"), out counterValue);
            if (isParsed)
                counter.Mono = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de cópias mono Xerox.";

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copySubUnit + ".20.25"), out counterValue);
            if (isParsed)
                counter.Color = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de cópias color Xerox.";

            counter.Total = counter.Mono + counter.Color;

            if (counter.Total > 0)
                _countersList.Add(counter);

            //Duplex xerox
            counter = new Counter(CounterType.Duplex);
            // Duplex mixes sub-units. Two mono columns and one color column come from the copy
            // sub-unit, and one more mono and one more color column come from index 1, all summed
            // into one counter.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copySubUnit + ".20.5"), out counterValue);
            if (isParsed)
                counter.Mono = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador duplex mono Xerox.";

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copySubUnit + ".20.16"), out counterValue);
            if (isParsed)
                counter.Mono += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copySubUnit + ".20.27"), out counterValue);
            if (isParsed)
                counter.Color = counterValue;

            // These two extra duplex parts are read under index 1, not the copy sub-unit, and they
            // add to the copy-side values already held.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.9"), out counterValue);
            if (isParsed)
                counter.Mono += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.31"), out counterValue);
            if (isParsed)
                counter.Color += counterValue;

            counter.Total = counter.Mono + counter.Color;

            if (counter.Total > 0)
                _countersList.Add(counter);

            //A3 e cópias A3
            counter = new Counter(CounterType.A3);
            // A3 totals, A3 copies and A3 prints become three separate counters. Copies come from
            // the copy sub-unit; the other two come from index 1.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.44"), out counterValue);
            if (isParsed)
                counter.Mono = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 mono Xerox.";

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.43"), out counterValue);
            if (isParsed)
                counter.Color = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 color Xerox.";

            counter.Total = counter.Mono + counter.Color;

            if (counter.Total > 0)
                _countersList.Add(counter);

            counter = new Counter(CounterType.A3Copy);
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copySubUnit + ".20.6"), out counterValue);
            if (isParsed)
                counter.Mono = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 de cópias mono Xerox.";

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + copySubUnit + ".20.28"), out counterValue);
            if (isParsed)
                counter.Color = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 de cópias color Xerox.";

            counter.Total = counter.Mono + counter.Color;

            if (counter.Total > 0)
                _countersList.Add(counter);

            counter = new Counter(CounterType.A3Print);
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.10"), out counterValue);
            if (isParsed)
                counter.Mono = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 de impressão mono Xerox.";

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.32"), out counterValue);
            if (isParsed)
                counter.Color = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 de impressão color Xerox.";

            counter.Total = counter.Mono + counter.Color;

            if (counter.Total > 0)
                _countersList.Add(counter);

            // Fax recebidos e A3
            counter = new Counter(CounterType.FaxReceived);
            // The received fax Total sums column 14 across the fax, internet-fax and other-fax
            // sub-units. It also adds columns 16, 17 and 19 of the fax sub-unit and columns 14 and
            // 15 at the fixed index 104. Fax counters have no mono/color split.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxSubUnit + ".20.14"), out counterValue);
            if (isParsed)
                counter.Total = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de fax A4 recebidos Xerox.";

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxInternetSubUnit + ".20.14"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxOtherSubUnit + ".20.14"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxSubUnit + ".20.16"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxSubUnit + ".20.17"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxSubUnit + ".20.19"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            // Index 104 is written into the OID rather than found by GetSubUnit, so it is read on
            // every device regardless of its table layout.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.104.20.14"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.104.20.15"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

             if (counter.Total > 0)
                 _countersList.Add(counter);

            counter = new Counter(CounterType.A3FaxReceived);
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxInternetSubUnit + ".20.17"), out counterValue);
            if (isParsed)
                counter.Total = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de fax A3 recebidos Xerox.";
             
            //Fax enviados e A3
            counter = new Counter(CounterType.FaxSent);
            // The sent fax Total sums column 13 from the fax and internet-fax sub-units and from
            // the fixed indexes 138, 139 and 104.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxSubUnit + ".20.13"), out counterValue);
            if (isParsed)
                counter.Total = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de fax enviados Xerox.";

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + faxInternetSubUnit + ".20.13"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.138.20.13"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.139.20.13"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.104.20.13"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            if (counter.Total > 0)
                _countersList.Add(counter);

            //Scan xerox
            counter = new Counter(CounterType.Scan);
            // The scan Total adds five vendor columns of the scan sub-unit. Only the first column
            // reports a failure to FeedBack.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + scanSubUnit + ".20.11"), out counterValue);
            if (isParsed)
                counter.Total = counterValue;
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de scanner Xerox.";


            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + scanSubUnit + ".20.12"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + scanSubUnit + ".20.21"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + scanSubUnit + ".20.23"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + scanSubUnit + ".20.66"), out counterValue);
            if (isParsed)
                counter.Total += counterValue;

            if (counter.Total > 0)
                _countersList.Add(counter);


            counter = new Counter(CounterType.ColorLevel_01);
            // ColorLevel_01 is column 80 minus column 34, the same column read above as the
            // general mono count. Example: 500 and 300 give 200. A result of zero or less, as when
            // column 34 exceeds column 80, drops the counter at the positivity check.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.80"), out counterValue);
            if (isParsed)
                counter.Total = counterValue;

            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.34"), out counterValue);
            if (isParsed)
                counter.Total = counter.Total - counterValue;

            if (counter.Total > 0)
                _countersList.Add(counter);

            counter = new Counter(CounterType.ColorLevel_02);
            // Levels 02 and 03 take columns 81 and 82 as read, with no subtraction.
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.81"), out counterValue);
            if (isParsed)
                counter.Total = counterValue;

            if (counter.Total > 0)
                _countersList.Add(counter);

            counter = new Counter(CounterType.ColorLevel_03);
            isParsed = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + subUnit + ".20.82"), out counterValue);

            if (isParsed)
                counter.Total = counterValue;

            if (counter.Total > 0)
                _countersList.Add(counter);

            return _countersList;
        }

        /// <summary>
        /// Walks the device table with repeated GET-NEXT calls, keyed by the last OID component. It
        /// sorts each description by keyword into a five-slot array of index strings, in the layout
        /// GetCountersListDefault reads. Slots with no matching description keep their empty-string
        /// start value.
        /// </summary>
        private string[] GetSubUnit(string hrDesc)
        {
            string hrDescStatic = hrDesc;
            string hrDescValue = string.Empty;
            string[] arr = new string[5] { "", "", "", "", "" };
            int correctIndex = 0;
            // Maps device index to description. Dictionary.Add throws on a repeated key and that
            // exception is swallowed below, so only the first value stored for an index is kept.
            var col = new Dictionary<int, string>();
            while (true)
            {
                try
                {
                    // GetNextResponse advances hrDesc by reference to the next OID the agent
                    // returns. An exception from it, or from parsing that OID, ends the walk.
                    SnmpManager.GetNextResponse(ref hrDesc, IPAddress, Community);
                    // The walk stops once the returned OID no longer contains the table-entry
                    // prefix, which is the start OID minus its last component. That prefix also
                    // covers later columns of the same entry, so the walk continues past the
                    // description column. Their values arrive with indexes already stored and are
                    // dropped by the duplicate-key rule, leaving the descriptions, which come
                    // first in GET-NEXT order.
                    if (hrDesc.IndexOf(hrDescStatic.Substring(0, hrDescStatic.LastIndexOf("."))) == -1)
                    {
                        break;
                    }
                    // The index is the last OID component. For 1.3.6.1.2.1.25.3.2.1.3.5 the text
                    // up to the last dot is removed, leaving ".5", and dropping the dot gives 5.
                    string s = hrDesc.Replace(hrDesc.Substring(0, hrDesc.LastIndexOf(".")), "");
                    correctIndex = Convert.ToInt32(s.Remove(0, 1));
                }
                catch
                {
                    break;
                }
                try
                {
                    if (correctIndex != 0)
                        hrDescValue = Snmp.ReadOID(IPAddress, Community, "." + hrDesc);
                }
                catch
                {
                    // A failed read marks the row by setting hrDesc to null so it is not stored.
                    // The next loop pass hands that null to GetNextResponse.
                    hrDesc = null;
                }
                try
                {
                    if (hrDesc != null)
                        col.Add(correctIndex, hrDescValue);
                }
                catch
                {
                }
            }

            // Classification order matters. Copy is checked before scanner and fax, so a
            // description naming both copy and fax fills only the copy slot. Fax with "internet"
            // goes to slot 2 and any other fax to slot 1. If several rows match one slot, the row
            // enumerated last wins.
            foreach (var item in col)
            {
                if (item.Value.ToLower().IndexOf("copy") > -1)
                {
                    arr[0] = item.Key.ToString();
                }
                else
                if (item.Value.ToLower().IndexOf("scann") > -1)
                {
                    arr[3] = item.Key.ToString();
                }
                else
                if (item.Value.ToLower().IndexOf("fax") > -1 && item.Value.ToLower().IndexOf("internet") == -1)
                {
                    arr[1] = item.Key.ToString();
                }
                else
                if (item.Value.ToLower().IndexOf("fax") > -1 && item.Value.ToLower().IndexOf("internet") > -1)
                {
                    arr[2] = item.Key.ToString();
                }
                else
                if (item.Value.ToLower().IndexOf("fax") > -1)
                {
                    arr[4] = item.Key.ToString();
                }
            }

            return arr;
        }

        public override string GetSerialNumber()
        {
            // Reads the serial from a vendor OID. A value containing "rlu" in any case has every
            // space removed, so "RLU 12 34" becomes "RLU1234"; other values are returned as read.
            // The result is also logged to FeedBack with the thread id.
            _serialNumber = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.253.8.53.3.2.1.3.1");

            if (_serialNumber.ToLower().IndexOf("rlu") > -1)
                _serialNumber = _serialNumber.Replace(" ", "");

            base.FeedBack = base.FeedBack + "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Serial desta impressora: " + _serialNumber;

            return _serialNumber;
        }

        /// <summary>
        /// Walks the hrDeviceDescr column with GET-NEXT and returns true on the first description
        /// containing "scanner". It returns false when the walk leaves the column, when
        /// GetNextResponse throws, when a read throws, or when a description comes back empty. The
        /// answer is also stored in _isScan.
        /// </summary>
        public override bool GetIsScan()
        {
            string oid = @"1.3.6.1.2.1.25.3.2.1.3";

            string value = "";
            _isScan = false;

            while (true)
            {
                try
                {
                    SnmpManager.GetNextResponse(ref oid, IPAddress, Community);
                    // The test is whether the OID still contains the column OID. For example
                    // ...25.3.2.1.3.4 continues the walk, while ...25.3.2.1.4.1 ends it.
                    if (oid.IndexOf(@"1.3.6.1.2.1.25.3.2.1.3") == -1)
                    {
                        break;
                    }
                }
                catch
                {
                    return _isScan;
                }

                try
                {
                    value = Snmp.ReadOID(IPAddress, Community, "." + oid);
                    if (value.ToLower().IndexOf("scanner") > -1)
                    {
                        _isScan = true;
                        return _isScan;
                    }
                }
                catch
                {
                    break;
                }

                // An empty description ends the walk even if more rows would follow.
                if (value.Length == 0)
                {
                    break;
                }
            }

            return _isScan;
        }

        /// <summary>
        /// Same walk as GetIsScan, but with the keyword "fax", which also matches internet-fax
        /// descriptions. The result is stored in _isFax.
        /// </summary>
        public override bool GetIsFax()
        {
            string oid = @"1.3.6.1.2.1.25.3.2.1.3";

            string value = "";
            _isFax = false;

            while (true)
            {
                try
                {
                    SnmpManager.GetNextResponse(ref oid, IPAddress, Community);
                    if (oid.IndexOf(@"1.3.6.1.2.1.25.3.2.1.3") == -1)
                    {
                        break;
                    }
                }
                catch
                {
                    return _isFax;
                }
                try
                {
                    value = Snmp.ReadOID(IPAddress, Community, "." + oid);
                    if (value.ToLower().IndexOf("fax") > -1)
                    {
                        _isFax = true;
                        return _isFax;
                    }
                }
                catch
                {
                    break;
                }
                if (value.Length == 0)
                {
                    break;
                }
            }

            return _isFax;
        }

        /// <summary>
        /// Same walk, but with two keywords. "copier" is tested separately because it does not
        /// contain "copy". The result is stored in _isCopier.
        /// </summary>
        public override bool GetIsCopier()
        {
            string oid = @"1.3.6.1.2.1.25.3.2.1.3";

            string value = "";
            _isCopier = false;

            while (true)
            {
                try
                {
                    SnmpManager.GetNextResponse(ref oid, IPAddress, Community);
                    if (oid.IndexOf(@"1.3.6.1.2.1.25.3.2.1.3") == -1)
                    {
                        break;
                    }
                }
                catch
                {
                    return _isCopier;
                }
                try
                {
                    value = Snmp.ReadOID(IPAddress, Community, "." + oid);
                    if (value.ToLower().IndexOf("copy") > -1 || value.ToLower().IndexOf("copier") > -1)
                    {
                        _isCopier = true;
                        return _isCopier;
                    }
                }
                catch
                {
                    break;
                }

                if (value.Length == 0)
                {
                    break;
                }
            }

            return _isCopier;
        }

        /// <summary>
        /// Reads the standard Printer MIB process-colorant count for marker 1; the oid variable
        /// holds that marker index. More than one colorant means color. Example: 4 gives true, 1
        /// gives false, and a value that does not convert to int gives false.
        /// </summary>
        public override bool GetIsColor()
        {
            int oid = 1;

            _isColor = false;

            try
            {
                int color = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.6.1." + oid.ToString()));
                if (color > 1)
                {
                    _isColor = true;
                    return _isColor;
                }
            }
            catch
            {
                return _isColor;
            }

            return _isColor;
        }

        /// <summary>
        /// Only the two model strings listed use this class's GetTonerLevels; every other model
        /// goes to the base implementation. A model that GetTonerLevels handles but that is missing
        /// from this switch therefore takes the base path when called through here.
        /// </summary>
        public override TonerLevels GetGenericTonerLevels()
        {
            _tonerLevels = new TonerLevels();

            switch (Model.ToString().ToLower())
            {
                case "colorqube 8570dn":
                case "versalink c7030":
                    _tonerLevels = GetTonerLevels();
                    break;
                default:
                    _tonerLevels = base.GetTonerLevels();
                    break;
            }
            

            return _tonerLevels;
        }

        /// <summary>
        /// Gets supply data from a model rules object, or the base result for unlisted models, and
        /// copies each supply's Level into the field for its colorant.
        /// </summary>
        public override TonerLevels GetTonerLevels()
        {
            IXeroxSupplyBehavior supplyLevel = null;

            _tonerLevels = new TonerLevels();

            // The default case returns the base result at once, so the filtering and mapping below
            // run only for the three listed models.
            switch (Model.ToLower())
            {
                case "colorqube 8570dn":
                    supplyLevel = new XeroxModelsRules.ColorQube8570(IPAddress, Community);
                    break;
                case "phaser 3160":
                    supplyLevel = new XeroxModelsRules.XeroxPhaser3160(IPAddress, Community);
                    break;
                case "versalink c7030":
                    supplyLevel = new XeroxModelsRules.XeroxVersaLinkC7030(IPAddress, Community);
                    break;
                default:
                    return base.GetTonerLevels();
            }

            var supplies = supplyLevel.GetSuppliesList();

            switch (Model.ToLower())
            {
                case "versalink c7030":
                    // For this model only, supplies whose description contains both "cartucho" and
                    // "toner" in any case are kept, so other consumables that share a colorant
                    // cannot overwrite the toner levels.
                    supplies = supplies.Where(s => !string.IsNullOrWhiteSpace(s.Description) && s.Description.ToLower().Contains("cartucho") && s.Description.ToLower().Contains("toner")).ToList();
                    break;
            }

            // If several supplies share a colorant, the last one in the list sets that level.
            // Supplies with any other colorant value are ignored.
            foreach(var supply in supplies)
            {
                switch (supply.ColorantValue)
                {
                    case Enum_TonerTypes.TonerBlack:
                        _tonerLevels.LevelTonerBlack = supply.Level;
                        break;
                    case Enum_TonerTypes.TonerCyan:
                        _tonerLevels.LevelTonerCyan = supply.Level;
                        break;
                    case Enum_TonerTypes.TonerMagenta:
                        _tonerLevels.LevelTonerMagenta = supply.Level;
                        break;
                    case Enum_TonerTypes.TonerYellow:
                        _tonerLevels.LevelTonerYellow = supply.Level;
                        break;
                }
            }

            return _tonerLevels;
        }

        /// <summary>
        /// Returns supplies from a model rules object when the model is listed. Otherwise, or if
        /// that object throws, it reads the standard Printer MIB supplies table column by column,
        /// then parses part numbers from the descriptions and applies a fixed capacity table.
        /// </summary>
        public override List<Supply> GetSuppliesList()
        {
            IXeroxSupplyBehavior supplyLevel = null;

            _suppliesList = new List<Supply>();
            string oid;
            int index1;

            switch (base.Model.ToLower())
            {
                case "phaser 3200mfp":
                    supplyLevel = new XeroxModelsRules.XeroxPhaser3200MFP(IPAddress, Community);
                    break;
                case "phaser 3160":
                    supplyLevel = new XeroxModelsRules.XeroxPhaser3160(IPAddress, Community);
                    break;
                case "phaser 3250":
                    supplyLevel = new XeroxModelsRules.XeroxPhaser3250(IPAddress, Community);
                    break;
                case "colorqube 8570dn":
                    supplyLevel = new XeroxModelsRules.ColorQube8570(IPAddress, Community);
                    break;
                case "workcentre 7132":
                    supplyLevel = new XeroxModelsRules.XeroxWorkCentre7132(IPAddress, Community);
                    break;
                case "workcentre 7335":
                    supplyLevel = new XeroxModelsRules.XeroxWorkCentre7335(IPAddress, Community);
                    break;
                case "versalink c7030":
                    supplyLevel = new XeroxModelsRules.XeroxVersaLinkC7030(IPAddress, Community);
                    break;
            }
            try
            {
                // On an exception the message goes to FeedBack and execution falls through to the
                // generic reads. _suppliesList is still the fresh empty list, because the failed
                // assignment never happened.
                if (supplyLevel != null)
                {
                    _suppliesList = supplyLevel.GetSuppliesList();

                    return _suppliesList;
                }
            }
            catch(Exception ex)
            {
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao buscar contadores especificos por modelo. Description: "+ex.Message;
            }

            //Nivel de texto dos insumos (cartucho, etc)
            oid = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            index1 = 1;
            // Rows are read from index 1 upward until a read throws or returns an empty
            // description. The later loops rely on this, treating list position i as SNMP row i+1.
            while (true)
            {
                var supply = new Supply();
                try
                {
                    supply.Description = Snmp.ReadOID(IPAddress, Community, oid + index1.ToString());
                    // Certain characters in the device text are replaced with Portuguese accented
                    // letters before the description is stored or parsed further.
                    supply.Description = supply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }
                if (supply.Description.Length == 0)
                {
                    break;
                }
                _suppliesList.Add(supply);
                index1++;
            }
            //Fim do nivel de texto dos insumos (cartucho, etc)

            //Numero ID do insumo (cartucho, etc)
            oid = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int i = 0; i < _suppliesList.Count; i++)
            {
                var supply = _suppliesList[i];
                try
                {
                    // A failed read sets ColorantIndex to 0, which sends the colorant lookup below
                    // to keyword matching on the description.
                    supply.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, oid + Convert.ToString(i + 1)));
                }
                catch
                {
                    supply.ColorantIndex = 0;
                }
            }
            //Fim do numero ID do insumo (cartucho, etc)

            //Nivel de texto dos insumos (cartucho, etc) por descrição do ID ou global
            oid = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int i = 0; i < _suppliesList.Count; i++)
            {
                var supply = _suppliesList[i];
                try
                {
                    // Without a colorant index, the colour is taken from the description, checking
                    // black first, so text naming both black and cyan counts as black. Text that
                    // matches none of the four colours becomes Otro.
                    if (supply.ColorantIndex == 0)
                    {
                        if (supply.Description.ToLower().IndexOf("black") > -1)
                            supply.ColorantValue = Enum_TonerTypes.TonerBlack;
                        else if (supply.Description.ToLower().IndexOf("cyan") > -1)
                            supply.ColorantValue = Enum_TonerTypes.TonerCyan;
                        else if (supply.Description.ToLower().IndexOf("magenta") > -1)
                            supply.ColorantValue = Enum_TonerTypes.TonerMagenta;
                        else if (supply.Description.ToLower().IndexOf("yellow") > -1)
                            supply.ColorantValue = Enum_TonerTypes.TonerYellow;
                        else
                            supply.ColorantValue = Enum_TonerTypes.Otro;
                    }
                    else
                    {
                        // Otherwise the colorant name is read from the Printer MIB colorant table
                        // at that index and matched in the order yellow, magenta, cyan (also
                        // spelled "cian"), black. A name matching none of these leaves
                        // ColorantValue unchanged, while a read that throws sets Otro.
                        string colorName = Snmp.ReadOID(IPAddress, Community, oid + supply.ColorantIndex.ToString());

                        if (colorName.ToLower().IndexOf("yellow") > -1)
                            supply.ColorantValue = Enum_TonerTypes.TonerYellow;
                        else if (colorName.ToLower().IndexOf("magenta") > -1)
                            supply.ColorantValue = Enum_TonerTypes.TonerMagenta;
                        else if (colorName.ToLower().IndexOf("cian") > -1 || colorName.ToLower().IndexOf("cyan") > -1)
                            supply.ColorantValue = Enum_TonerTypes.TonerCyan;
                        else if (colorName.ToLower().IndexOf("black") > -1)
                            supply.ColorantValue = Enum_TonerTypes.TonerBlack;
                    }
                }
                catch
                {
                    supply.ColorantValue = Enum_TonerTypes.Otro;
                }
            }

            //Fim do nivel de texto dos insumos (cartucho, etc) por descrição do ID ou global

            //Controle de Suprimentos de Impressão oid (1.3.6.1.2.1.43.11.1.1)
            string oidMaxCapacity = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string oidLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string oidType = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string oidUnit = ".1.3.6.1.2.1.43.11.1.1.7.1.";
            // Each row gets capacity, unit, type and level from the Printer MIB supplies table,
            // with sentinels on failure: MaxCapacity and Level become -999 and Type becomes 2.
            for (int i = 0; i < _suppliesList.Count; i++)
            {
                var supply = _suppliesList[i];
                try
                {
                    // MaxCapacity and Unit are read in one try block, so a failed Unit read
                    // replaces an already-read MaxCapacity with -999.
                    supply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, oidMaxCapacity + Convert.ToString(i + 1)));
                    supply.Unit = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, oidUnit + Convert.ToString(i + 1)));
                    // Unit 13 values are multiplied by 3.09 and rounded to a whole number, so a
                    // capacity of 1000 becomes 3090 and 100 becomes 309. If that conversion
                    // throws, a plain factor of 3 is used instead.
                    if (supply.Unit == 13) //Unit (Itens (13)). In Meters (3)
                    {
                        try
                        {
                            double doubleValue = Convert.ToDouble(supply.MaxCapacity) * 3.09;
                            supply.MaxCapacity = Convert.ToInt32(Math.Round(Convert.ToDecimal(doubleValue), 0));
                        }
                        catch
                        {
                            supply.MaxCapacity = supply.MaxCapacity * 3;
                        }
                    }
                    else if (supply.Unit == 19)
                    {
                        // Unit 19 capacities are replaced by the -2 marker. Such rows are also
                        // skipped by CalcStatusSupply at the end of the method.
                        supply.MaxCapacity = -2;
                    }
                }
                catch
                {
                    supply.MaxCapacity = -999;
                }
                try
                {
                    supply.Type = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, oidType + Convert.ToString(i + 1)));
                }
                catch
                {
                    supply.Type = 2;
                }

                try
                {
                    // Level is scaled by the same unit 13 rule as capacity, using the Unit value
                    // left by the step above.
                    supply.Level = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, oidLevel + Convert.ToString(i + 1)));
                    if (supply.Unit == 13) //Unit (Itens (13)). In Meters (3)
                    {
                        try
                        {
                            double doubleValue = Convert.ToDouble(supply.Level) * 3.09;
                            supply.Level = Convert.ToInt32(Math.Round(Convert.ToDecimal(doubleValue), 0));
                        }
                        catch
                        {
                            supply.Level = supply.Level * 3;
                        }
                    }
                }
                catch
                {
                    supply.Level = -999;
                }
                // The read time is stamped in local time for every row, even one whose reads
                // failed.
                supply.DateTimeRead = System.DateTime.Now;
            }
            //Fim do Controle de Suprimentos de Impressão oid (1.3.6.1.2.1.43.11.1.1)

            //Parse para pegar mais informacoes do Consumivel (codigo do cartucho, capacidade total)
            foreach (var item in _suppliesList)
            {
                // Parsing branches are tried in this order on the description: "p/n", then
                // "s/n:crum" ahead of the plainer "s/n", then ", pn", then singular and plural
                // "reorder number". An exception in any branch clears PartNumber and leaves the
                // description as far as it had already been rewritten.
                try
                {
                    if (item.Description.ToLower().IndexOf("p/n") > -1)
                    {
                        int indexLastInfo = item.Description.LastIndexOf(" ");
                        int startIndexSupply = item.Description.Length;

                        // Example: "Toner, P/N ABC1" has its last space just before ABC1, so
                        // PartNumber becomes "ABC1" and the description becomes "Toner (ABC1)".
                        // The description also needs a comma: without one, IndexOf(",") is -1,
                        // Substring throws and the catch clears the part number.
                        if (item.Description.IndexOf("(") == -1)
                        {
                            startIndexSupply = item.Description.Length - indexLastInfo;
                            string value = item.Description.Substring(indexLastInfo, startIndexSupply).Trim();
                            item.PartNumber = value;
                            item.Description = item.Description.Substring(0, item.Description.IndexOf(",")) + " (" + item.PartNumber + ")";
                        }
                        else
                        {
                            // For "110 v" descriptions, the part number is taken from 14
                            // characters before the last space up to the last "(". The continue
                            // then skips both the capacity table and CalcStatusSupply for this
                            // row.
                            if (item.Description.ToLower().IndexOf("110 v") > -1)
                            {
                                indexLastInfo = indexLastInfo - 14;
                                startIndexSupply = item.Description.LastIndexOf("(");
                                item.PartNumber = item.Description.Substring(indexLastInfo, startIndexSupply - indexLastInfo).Trim();
                                item.Description = item.Description.Substring(0, item.Description.IndexOf(",")) + " (" + item.PartNumber + ")";
                                continue;
                            }
                            else
                            {
                                // The length here runs from the last space to the first "(". If
                                // the parenthesis comes before that space, the length is negative,
                                // Substring throws and PartNumber is cleared.
                                startIndexSupply = item.Description.IndexOf("(") - indexLastInfo;
                            }
                        }

                        // Runs when the branches above left PartNumber empty; the parenthesis path
                        // only computes positions. The part number is cut from the last space to
                        // the first "(", and the description is rebuilt around it.
                        if (item.PartNumber.Length == 0)
                        {
                            string value = item.Description.Substring(indexLastInfo, startIndexSupply).Trim();
                            item.PartNumber = value;
                            item.Description = item.Description.Substring(0, item.Description.IndexOf(",")) + " (" + item.PartNumber + ")";

                            // For part numbers other than the six listed, a description whose
                            // lower-case form contains the vendor phrase is rebuilt from the text
                            // after the position found for that phrase, followed by the part
                            // number in parentheses.
                            if (item.Description.ToLower().IndexOf("108r00723") == -1 &&
                                item.Description.ToLower().IndexOf("108r00724") == -1 &&
                                item.Description.ToLower().IndexOf("108r00725") == -1 &&
                                item.Description.ToLower().IndexOf("108r00727") == -1 &&
                                item.Description.ToLower().IndexOf("108r00676") == -1 &&
                                item.Description.ToLower().IndexOf("109r00754") == -1 
                                )
                            {
                                if (item.Description.ToLower().IndexOf("genuine xerox") > -1)
                                {
                                    indexLastInfo = item.Description.IndexOf("genuine xerox") + "genuine xerox".Length + 1;
                                    startIndexSupply = item.Description.Length - indexLastInfo;
                                    item.Description = item.Description.Substring(indexLastInfo, startIndexSupply).Trim() + " (" + item.PartNumber + ")";
                                }
                            }
                        }

                    }
                    else if (item.Description.ToLower().IndexOf("s/n:crum") > -1)
                    {
                        // The serial starts 9 characters after the marker, one past its 8 letters,
                        // and the description keeps only the text before the marker. This branch
                        // comes before the plain "s/n" one, which would also match.
                        int startIndex = item.Description.ToLower().IndexOf("s/n:crum");
                        item.SerialNumber = item.Description.Substring(startIndex + 9);
                        item.Description = item.Description.Substring(0, startIndex);
                    }
                    else if (item.Description.ToLower().IndexOf("s/n") > -1)
                    {
                        int startIndex = item.Description.ToLower().IndexOf("s/n");
                        // Here the serial keeps the "s/n" marker itself, because it is cut
                        // starting at the marker's first character.
                        item.SerialNumber = item.Description.Substring(startIndex);
                        item.Description = item.Description.Substring(0, startIndex);
                    }
                    else if (item.Description.ToLower().IndexOf(", pn") > -1)
                    {
                        // Mirrors the "p/n" extraction for descriptions that use ", pn" instead.
                        int indexLastInfo = item.Description.LastIndexOf(" ");
                        int startIndexSupply = item.Description.Length;

                        if (item.Description.IndexOf("(") == -1)
                        {
                            startIndexSupply = item.Description.Length - indexLastInfo;
                            string value = item.Description.Substring(indexLastInfo, startIndexSupply).Trim();
                            item.PartNumber = value;
                            item.Description = item.Description.Substring(0, item.Description.IndexOf(",")) + " (" + item.PartNumber + ")";
                        }
                        else
                        {
                            if (item.Description.ToLower().IndexOf("110 v") > -1)
                            {
                                indexLastInfo = indexLastInfo - 14;
                                startIndexSupply = item.Description.LastIndexOf("(");
                                item.PartNumber = item.Description.Substring(indexLastInfo, startIndexSupply - indexLastInfo).Trim();
                                item.Description = item.Description.Substring(0, item.Description.IndexOf(",")) + " (" + item.PartNumber + ")";
                                continue;
                            }
                            else
                            {
                                startIndexSupply = item.Description.IndexOf("(") - indexLastInfo;
                            }
                        }
                    }
                    else if (item.Description.ToLower().IndexOf("reorder number") > -1 && item.Description.ToLower().IndexOf("reorder numbers") == -1)
                    {
                        // The part number is the last word, and the rebuilt description has no
                        // space before "(", unlike the p/n branches. Example: "Drum, reorder
                        // number XYZ9" becomes "Drum(XYZ9)".
                        item.PartNumber = item.Description.Substring(item.Description.LastIndexOf(" ")).Trim();

                        item.Description = item.Description.Substring(0, item.Description.IndexOf(",")) + "(" + item.PartNumber + ")";
                    }
                    else if (item.Description.ToLower().IndexOf("reorder numbers") > -1)
                    {
                        // With "(standard capacity)", the part number is the text between the last
                        // space and the last comma, with commas removed. Otherwise it is
                        // everything from the last comma onward, including that comma.
                        if (item.Description.ToLower().IndexOf("(standard capacity)") > -1)
                        {
                            item.PartNumber = item.Description.Substring(item.Description.LastIndexOf(" "), item.Description.LastIndexOf(",") - item.Description.LastIndexOf(" ")).Trim().Replace(",", "");
                        }
                        else
                        {
                            item.PartNumber = item.Description.Substring(item.Description.LastIndexOf(","));
                        }

                        item.Description = item.Description.Substring(0, item.Description.IndexOf(",")) + "(" + item.PartNumber + ")";
                    }
                }
                catch
                {
                    item.PartNumber = "";
                }
                // A known part number, matched in lower case, replaces the capacity read from the
                // device with a fixed value from this table. Unknown part numbers keep the device
                // value or its sentinel.
                if (item.PartNumber.Length > 0)
                {
                    switch (item.PartNumber.ToLower())
                    {
                        case "108r00668":
                        case "108r00669":
                        case "108r00670":
                        case "108r00671":
                            item.MaxCapacity = 3000;
                            break;
                        case "108r00672":
                            item.MaxCapacity = 6000;
                            break;
                        case "108r00688":
                            item.MaxCapacity = 1000;
                            break;
                        case "108r00723":
                        case "108r00724":
                        case "108r00725":
                        case "108r00727":
                            item.MaxCapacity = 3400;
                            break;
                        case "108r00676":
                            item.MaxCapacity = 30000;
                            break;
                        case "113r00711":
                            item.MaxCapacity = 10000;
                            break;
                        case "113r00712":
                            item.MaxCapacity = 19000;
                            break;
                        case "108r00717":
                        case "108r00718":
                            item.MaxCapacity = 200000;
                            break;
                        case "108r00675":
                            item.MaxCapacity = 10000;
                            break;
                        case "006r01275":
                            item.MaxCapacity = 20000;
                            break;
                        case "106r01294":
                            item.MaxCapacity = 35000;
                            break;
                        case "108r00746":
                        case "108r00747":
                        case "108r00748":
                        case "108r00749":
                            item.MaxCapacity = 14000;
                            break;
                        case "113r00736":
                            item.MaxCapacity = 30000;
                            break;
                        case "106r01218":
                        case "106r01219":
                        case "106r01220":
                            item.MaxCapacity = 12000;
                            break;
                        case "106r01221":
                            item.MaxCapacity = 18000;
                            break;
                        case "115r00055":
                        case "115r00056":
                            item.MaxCapacity = 100000;
                            break;
                        case "106r01316":
                            item.MaxCapacity = 12000;
                            break;
                        case "106r01317":
                        case "106r01318":
                        case "106r01319":
                            item.MaxCapacity = 14000;
                            break;
                        case "108r00774":
                        case "108r00775":
                        case "108r00776":
                        case "108r00777":
                            item.MaxCapacity = 30000;
                            break;
                        case "115r00059":
                            item.MaxCapacity = 150000;
                            break;
                        case "106r01368":
                            item.MaxCapacity = 22000;
                            break;
                        case "108r00815":
                        case "108r00816":
                            item.MaxCapacity = 120000;
                            break;
                        default:
                            break;
                    }
                }
                // CalcStatusSupply is skipped for unit 19 rows, whose MaxCapacity holds the -2
                // marker, and for rows that left through the "110 v" continue.
                if (item.Unit != 19)
                    item.CalcStatusSupply();
            }
            //Fim do Parse para pegar mais informacoes do Consumivel (codigo do cartucho, capacidade total)
            return _suppliesList;
        }
    }
}
