/*
 * Reads page counters, serial number, capabilities and supply levels from a printing device over
 * SNMP, using the IP address given at construction and the inherited Community and Model values.
 * GetCountersList, GetTonerLevels and GetSuppliesList dispatch on the lowercased model string to
 * model-specific reader objects and otherwise fall back to generic OID reads in this class. The
 * generic counter path first calls GetSubUnit to turn the device description table into device
 * indexes, which are spliced into the counter OIDs. The capability checks walk that same
 * description column with SnmpManager.GetNextResponse and stop at the first keyword match. Results
 * are kept in inherited fields such as _countersList, _suppliesList, _tonerLevels, _serialNumber
 * and the _is flags, and most read problems are appended to FeedBack as lines tagged with the
 * current managed thread id instead of being thrown.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace EVDEFEN.OBVINIX.PrintersControl.SNMPControl
{
    /// <summary>
    /// Device subclass whose reads all target IPAddress with the inherited Community string; the
    /// model-dispatching methods call ToLower on Model, so Model must be non-null before they run.
    /// </summary>
    public class Zebra : Device
    {
        /// <summary>
        /// Model-specific counter reader chosen in GetCountersList; this class only ever assigns it
        /// and never clears it, so once set it stays in use for later calls on the same instance.
        /// </summary>
        private IZebraCounterBehavior _iZebraCounterBehavior;
        /// <summary>
        /// Only records the address and manufacturer; no SNMP traffic happens until one of the Get
        /// methods is called, and Community and Model are not set here.
        /// </summary>
        public Zebra(string ipAddress)
        {
            IPAddress = ipAddress;
            Manufacturer = Enum_Manufacturers.Zebra;
        }
        /// <summary>
        /// A recognised model whose reader returns at least one counter wins; an unrecognised
        /// model, or an empty result from the reader, falls through to GetCountersListDefault.
        /// Exceptions from the reader are not caught here and propagate to the caller.
        /// </summary>
        public override List<Counter> GetCountersList()
        {
            // Reset before dispatch, so if the reader throws, _countersList is left as this empty
            // list.
            _countersList = new List<Counter>();
            // Model is lowercased, so any new case label must be written in lowercase to match.
            switch (Model.ToLower())
            {
                case "technologies zt230":
                    _iZebraCounterBehavior = new ZT230(IPAddress, Community);
                    break;
            }
            // Null here means no case has matched, on this call or on any earlier call.
            if (_iZebraCounterBehavior == null)
            {
                _countersList = GetCountersListDefault();
                return _countersList;
            }
            else
            {
                _countersList = _iZebraCounterBehavior.GetCountersList();
                // An empty list is treated as a failed read: a feedback line is logged and the
                // generic reads run instead, so the caller still receives the default counter set.
                if (_countersList.Count == 0)
                {
                    this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contadores específicos Xerox.";
                    _countersList = GetCountersListDefault();
                    return _countersList;
                }
                else
                {
                    return _countersList;
                }
            }
        }
        /// <summary>
        /// Builds one Counter per counter type from individual SNMP reads. Every read goes through
        /// Int32.TryParse, so a non-numeric or empty reply adds nothing instead of throwing.
        /// Usually only the first read of each type writes a feedback line when it fails. A counter
        /// is added only when its Total ends above zero, so types the device does not report are
        /// left out of the list rather than sent as zeros.
        /// </summary>
        private List<Counter> GetCountersListDefault()
        {
            List<Counter> listCounters = new List<Counter>();
            int valueXerox = 0;
            bool cValue = false;
            // This six-slot array is replaced by the five-slot array that GetSubUnit returns, so
            // only indexes 0 to 4 are read below.
            string[] arrSubUnit = new string[6];
            string unitCopy = "1";
            string unitFaxAdv = String.Empty;
            string unitFaxInt = String.Empty;
            string unitFaxThird = String.Empty;
            string unitScan = String.Empty;
            string unitFaxOther = String.Empty;
            // Starting OID for GetSubUnit's walk; the device indexes found there become the
            // sub-unit component of the counter OIDs.
            string hrDesc = "1.3.6.1.2.1.25.3.2.1.3";
            arrSubUnit = GetSubUnit(hrDesc);
            // unitCopy is fixed at 1, so every counter read with it comes from device index 1;
            // only the other unit variables depend on the walk.
            unitCopy = "1";
            // Slot 0 holds the index of the device whose description contains "copy"; unitFaxAdv
            // carries it into the copy, duplex and A3 copy reads.
            unitFaxAdv = arrSubUnit[0];
            // Slots 1 and 2 are fax devices whose description lacks or contains "internet"; both
            // feed the fax received and fax sent totals.
            unitFaxInt = arrSubUnit[1];
            unitFaxThird = arrSubUnit[2];
            // Slot 3 is the device whose description contains "scann", used only for the scan
            // total.
            unitScan = arrSubUnit[3];
            unitFaxOther = arrSubUnit[4];
            Counter _oCounters = new Counter(CounterType.General);
            // General counter: Total and Mono both start from this reading, so if the mono read
            // below fails, Mono still equals Total.
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = valueXerox;
                _oCounters.Mono = _oCounters.Total;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador geral Xerox.";
            }
            // When this read succeeds it replaces the Mono copy of Total, and Total is not
            // recomputed from Mono plus Color for this type. Example: a first reply of 5000, a
            // mono reply of 4200 and a color reply of 800 give Total 5000, Mono 4200 and Color
            // 800.
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.34"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador geral mono Xerox.";
            }

            // General color comes from .20.33 on device 1; it is stored but not added into Total.
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.33"), out valueXerox);
            if (cValue)
            {
                _oCounters.Color = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador geral color Xerox.";
            }
            // General is kept only when the first read gave a positive Total; positive mono or
            // color readings alone cannot make it appear.
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            // Print: Mono is the .20.7 reading plus two optional readings, Color is the .20.29
            // reading plus one optional reading, and Total is their sum. The optional reads log
            // nothing when they fail and simply add nothing.
            _oCounters = new Counter(CounterType.Print);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.7"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de impressão mono Xerox.";
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.73"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = _oCounters.Mono + valueXerox;
            }

            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.74"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = _oCounters.Mono + valueXerox;
            }

            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.29"), out valueXerox);
            if (cValue)
            {
                _oCounters.Color = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de impressão color Xerox.";
            }

            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.72"), out valueXerox);
            if (cValue)
            {
                _oCounters.Color = _oCounters.Color + valueXerox;
            }
            // Worked example: mono replies 1000, 50 and a non-numeric reply give Mono 1050; color
            // replies 200 and 30 give Color 230; Total is 1280 and the counter is kept.
            _oCounters.Total = _oCounters.Mono + _oCounters.Color;
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            // Copy counters come from the slot-0 device index, not from device 1.
            _oCounters = new Counter(CounterType.Copy);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxAdv + ".20.3"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de cópias mono Xerox.";
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxAdv + ".20.25"), out valueXerox);
            if (cValue)
            {
                _oCounters.Color = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de cópias color Xerox.";
            }
            // Unlike General, Total here is Mono plus Color, so either reading alone can make the
            // Copy counter appear.
            _oCounters.Total = _oCounters.Mono + _oCounters.Color;
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            // Duplex draws on two device indexes: the slot-0 device for .20.5, .20.16 and .20.27,
            // and device 1 for .20.9 and .20.31. The .20.5, .20.16 and .20.9 replies sum into
            // Mono, and the .20.27 and .20.31 replies sum into Color.
            _oCounters = new Counter(CounterType.Duplex);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxAdv + ".20.5"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador duplex mono Xerox.";
            }

            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxAdv + ".20.16"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = _oCounters.Mono + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxAdv + ".20.27"), out valueXerox);
            if (cValue)
            {
                _oCounters.Color = valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.9"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = _oCounters.Mono + valueXerox;
            }

            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.31"), out valueXerox);
            if (cValue)
            {
                _oCounters.Color = _oCounters.Color + valueXerox;
            }
            _oCounters.Total = _oCounters.Mono + _oCounters.Color;
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            // A3 reads both of its values from device 1; A3Copy below reads from the slot-0 device
            // and A3Print again from device 1.
            _oCounters = new Counter(CounterType.A3);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.44"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 mono Xerox.";
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.43"), out valueXerox);
            if (cValue)
            {
                _oCounters.Color = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 color Xerox.";
            }
            _oCounters.Total = _oCounters.Mono + _oCounters.Color;
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            _oCounters = new Counter(CounterType.A3Copy);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxAdv + ".20.6"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 de cópias mono Xerox.";
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxAdv + ".20.28"), out valueXerox);
            if (cValue)
            {
                _oCounters.Color = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 de cópias color Xerox.";
            }
            _oCounters.Total = _oCounters.Mono + _oCounters.Color;
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            _oCounters = new Counter(CounterType.A3Print);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.10"), out valueXerox);
            if (cValue)
            {
                _oCounters.Mono = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 de impressão mono Xerox.";
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.32"), out valueXerox);
            if (cValue)
            {
                _oCounters.Color = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador A3 de impressão color Xerox.";
            }
            _oCounters.Total = _oCounters.Mono + _oCounters.Color;
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            // Fax received adds the .20.14 reading from the slot-1, slot-2 and slot-4 devices, the
            // .20.16, .20.17 and .20.19 readings from the slot-1 device, and .20.14 and .20.15
            // from device index 104. Only this first reading sets Total and logs on failure; the
            // rest add to it silently.
            _oCounters = new Counter(CounterType.FaxReceived);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxInt + ".20.14"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de fax A4 recebidos Xerox.";
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxThird + ".20.14"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxOther + ".20.14"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxInt + ".20.16"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxInt + ".20.17"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxInt + ".20.19"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            // Device index 104 is written into the OID directly rather than taken from the walk,
            // so it is read whatever GetSubUnit found.
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.104.20.14"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.104.20.15"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            _oCounters = new Counter(CounterType.A3FaxReceived);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxThird + ".20.17"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de fax A3 recebidos Xerox.";
            }

            // Fax sent sums .20.13 from the slot-1 and slot-2 devices and from the fixed device
            // indexes 138, 139 and 104; only the first read logs a failure.
            _oCounters = new Counter(CounterType.FaxSent);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxInt + ".20.13"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de fax enviados Xerox.";
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitFaxThird + ".20.13"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.138.20.13"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.139.20.13"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.104.20.13"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            // Scan sums five readings (.20.11, .20.12, .20.21, .20.23 and .20.66) from the slot-3
            // device into Total.
            _oCounters = new Counter(CounterType.Scan);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitScan + ".20.11"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = valueXerox;
            }
            else
            {
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar os contador de scanner Xerox.";
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitScan + ".20.12"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitScan + ".20.21"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitScan + ".20.23"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitScan + ".20.66"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total + valueXerox;
            }
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            // ColorLevel_01 is the .20.80 reading minus the .20.34 reading, which is the same
            // value used as General mono. Example: 5000 minus 4200 gives 800 and the counter is
            // kept; if the second reading is the larger one, the result is zero or negative and
            // the counter is dropped.
            _oCounters = new Counter(CounterType.ColorLevel_01);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.80"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = valueXerox;
            }
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.34"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = _oCounters.Total - valueXerox;
            }
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            // ColorLevel_02 and ColorLevel_03 are single readings of .20.81 and .20.82 from device
            // 1, kept only when positive and never logged on failure.
            _oCounters = new Counter(CounterType.ColorLevel_02);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.81"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = valueXerox;
            }
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            _oCounters = new Counter(CounterType.ColorLevel_03);
            cValue = Int32.TryParse(Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + unitCopy + ".20.82"), out valueXerox);
            if (cValue)
            {
                _oCounters.Total = valueXerox;
            }
            if (_oCounters.Total > 0)
                listCounters.Add(_oCounters);

            return listCounters;
        }
        /// <summary>
        /// Walks the table with GetNextResponse starting at hrDesc, collects description text keyed
        /// by the last OID component, then sorts those indexes into keyword slots. The walk goes on
        /// while the returned OID still contains the start OID with its last component removed, so
        /// it can run past the starting column into later columns of the same table.
        /// </summary>
        private string[] GetSubUnit(string hrDesc)
        {
            string hrBaseDesc = hrDesc;
            string subUnitValue = string.Empty;
            int subUnitIndex = 0;
            string[] arrUnitSubUnit = new string[5];
            // Device index to description text; keying by index means each device is stored at
            // most once.
            Dictionary<int, string> _unitList = new Dictionary<int, string>();
            // There is no fixed bound: the loop ends only through the breaks, when the walk leaves
            // the table prefix or the walk or index parsing throws.
            while (true)
            {
                try
                {
                    // GetNextResponse rewrites hrDesc by ref to the next OID, which drives both
                    // the prefix test and the read below; any exception here ends the walk.
                    SnmpManager.GetNextResponse(ref hrDesc, IPAddress, Community);
                    if (hrDesc.IndexOf(hrBaseDesc.Substring(0, hrBaseDesc.LastIndexOf("."))) == -1)
                    {
                        break;
                    }
                    // Takes the last component: for "1.3.6.1.2.1.25.3.2.1.3.5", removing the text
                    // up to the last dot leaves ".5", and dropping the dot gives index 5. A
                    // non-numeric tail makes Convert.ToInt32 throw, which ends the walk.
                    string value = hrDesc.Replace(hrDesc.Substring(0, hrDesc.LastIndexOf(".")), "");
                    subUnitIndex = Convert.ToInt32(value.Remove(0, 1));
                }
                catch
                {
                    break;
                }
                try
                {
                    if (subUnitIndex != 0)
                        subUnitValue = Snmp.ReadOID(this.IPAddress, Community, "." + hrDesc);
                }
                catch
                {
                    // Nulling hrDesc marks this entry as unreadable, so the Add below skips it.
                    hrDesc = null;
                }
                try
                {
                    // Dictionary.Add throws on a duplicate index and the empty catch ignores it,
                    // so when the walk reaches later columns with the same indexes, the text
                    // stored first for each index, from the starting column, is kept.
                    if (hrDesc != null)
                        _unitList.Add(subUnitIndex, subUnitValue);
                }
                catch
                {

                }
            }
            // Each description fills at most one slot, checked in order: copy, scanner, fax
            // without "internet", internet fax, then any other fax. Later matches overwrite earlier
            // ones, so the last matching device index wins. Slots with no match stay null, and null
            // yields the literal OID text ".20.x" in the counter reads.
            foreach (var item in _unitList)
            {
                // Matching is a substring search on the lowered text and the else-if order decides
                // the slot, so a description containing both "copy" and "fax" fills only the copy
                // slot.
                if (item.Value.ToLower().IndexOf("copy") > -1)
                {
                    arrUnitSubUnit[0] = item.Key.ToString();
                }
                else if (item.Value.ToLower().IndexOf("scann") > -1)
                {
                    arrUnitSubUnit[3] = item.Key.ToString();
                }
                else if ((item.Value.ToLower().IndexOf("fax") > -1) && (item.Value.ToLower().IndexOf("internet") == -1))
                {
                    arrUnitSubUnit[1] = item.Key.ToString();
                }
                else if ((item.Value.ToLower().IndexOf("fax") > -1) && (item.Value.ToLower().IndexOf("internet") > -1))
                {
                    arrUnitSubUnit[2] = item.Key.ToString();
                }
                else if (item.Value.ToLower().IndexOf("fax") > -1)
                {
                    arrUnitSubUnit[4] = item.Key.ToString();
                }
            }
            // GetCountersListDefault reads these slots by position, so their order here must stay
            // in step with the unit assignments there.
            return arrUnitSubUnit;
        }
        /// <summary>
        /// Reads the serial OID and, when the text contains "rlu" in any letter case, removes every
        /// space: "RLU 12 345" becomes "RLU12345". The value is cached in _serialNumber and echoed
        /// to FeedBack.
        /// </summary>
        public override string GetSerialNumber()
        {
            _serialNumber = Snmp.ReadOID(this.IPAddress, Community, ".1.3.6.1.4.1.10642.1.4.0");
            if (_serialNumber.ToLower().IndexOf("rlu") > -1)
                _serialNumber = _serialNumber.Replace(" ", "");
            this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Serial desta impressora: " + _serialNumber;
            return _serialNumber;
        }
        /// <summary>
        /// Walks the description column one entry at a time and returns true at the first
        /// description containing "scanner" in any letter case, storing the answer in _isScan. It
        /// returns false when the walk leaves the column, when a read throws or returns empty text,
        /// or when GetNextResponse throws.
        /// </summary>
        public override bool GetIsScan()
        {
            string hrDesc = "1.3.6.1.2.1.25.3.2.1.3";
            string hrValue = "";
            _isScan = false;
            while (true)
            {
                try
                {
                    SnmpManager.GetNextResponse(ref hrDesc, this.IPAddress, Community);
                    // The walk continues only while the returned OID contains the full column OID,
                    // so unlike GetSubUnit it stops at the end of this column.
                    if (hrDesc.IndexOf("1.3.6.1.2.1.25.3.2.1.3") == -1)
                    {
                        break;
                    }
                }
                catch
                {
                    // A match returns at once, so _isScan is still false whenever this catch is
                    // reached.
                    return _isScan;
                }
                try
                {
                    hrValue = Snmp.ReadOID(IPAddress, Community, "." + hrDesc);
                    if (hrValue.ToLower().IndexOf("scanner") > -1)
                    {
                        _isScan = true;
                        return _isScan;
                    }
                }
                catch
                {
                    break;
                }
                // An empty description ends the walk, so a blank entry in the middle of the column
                // hides any scanner listed after it.
                if (hrValue.Length == 0)
                {
                    break;
                }
            }
            return _isScan;
        }
        /// <summary>
        /// Same walk and stop rules as GetIsScan, matching "fax" in any letter case and storing the
        /// answer in _isFax; any description containing "fax", internet fax included, gives true.
        /// </summary>
        public override bool GetIsFax()
        {
            string hrDesc = "1.3.6.1.2.1.25.3.2.1.3";
            string hrValue = "";
            _isFax = false;
            while (true)
            {
                try
                {
                    SnmpManager.GetNextResponse(ref hrDesc, this.IPAddress, Community);
                    if (hrDesc.IndexOf("1.3.6.1.2.1.25.3.2.1.3") == -1)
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
                    hrValue = Snmp.ReadOID(IPAddress, Community, "." + hrDesc);
                    if (hrValue.ToLower().IndexOf("fax") > -1)
                    {
                        _isFax = true;
                        return _isFax;
                    }
                }
                catch
                {
                    break;
                }
                if (hrValue.Length == 0)
                {
                    break;
                }
            }
            return _isFax;
        }
        /// <summary>
        /// Same walk and stop rules as GetIsScan, storing the answer in _isCopier; both keywords
        /// are tested because "copier" does not contain "copy".
        /// </summary>
        public override bool GetIsCopier()
        {
            string hrDesc = "1.3.6.1.2.1.25.3.2.1.3";
            string hrValue = "";
            _isCopier = false;
            while (true)
            {
                try
                {
                    SnmpManager.GetNextResponse(ref hrDesc, this.IPAddress, Community);
                    if (hrDesc.IndexOf("1.3.6.1.2.1.25.3.2.1.3") == -1)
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
                    hrValue = Snmp.ReadOID(IPAddress, Community, "." + hrDesc);
                    if ((hrValue.ToLower().IndexOf("copy") > -1) || (hrValue.ToLower().IndexOf("copier") > -1))
                    {
                        _isCopier = true;
                        return _isCopier;
                    }
                }
                catch
                {
                    break;
                }
                if (hrValue.Length == 0)
                {
                    break;
                }
            }
            return _isCopier;
        }
        /// <summary>
        /// Reads one colorant count at index 1 and reports color only when it exceeds 1, so a reply
        /// of 1 or 0 means monochrome. A reply that Convert.ToInt32 cannot parse is caught and
        /// gives false.
        /// </summary>
        public override bool GetIsColor()
        {
            int index = 1;
            _isColor = false;
            try
            {
                int totColorants = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.6.1." + index.ToString()));
                if (totColorants > 1)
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
        /// For "colorqube 8570dn" this goes through this class's GetTonerLevels override and its
        /// ColorQube8570 reader. Every other model, "phaser 3160" included, calls the base
        /// implementation directly and so skips the model cases in GetTonerLevels.
        /// </summary>
        public override TonerLevels GetGenericTonerLevels()
        {
            _tonerLevels = new TonerLevels();
            switch (Model.ToString().ToLower())
            {
                case "colorqube 8570dn":
                    _tonerLevels = GetTonerLevels();
                    break;

                default:
                    _tonerLevels = base.GetTonerLevels();
                    break;
            }
            return _tonerLevels;
        }
        /// <summary>
        /// Only the two listed models get a specific reader; any other model returns
        /// base.GetTonerLevels before the loop. Supplies are mapped to the four levels by
        /// ColorantValue, other colorant values are ignored, and when two supplies share a color
        /// the later one in the list wins. Exceptions from the reader are not caught here.
        /// </summary>
        public override TonerLevels GetTonerLevels()
        {
            IXeroxSupplyBehavior xeroxSupplyBehavior = null;
            _tonerLevels = new TonerLevels();
            switch (Model.ToLower())
            {
                case "colorqube 8570dn":
                    xeroxSupplyBehavior = new ColorQube8570(IPAddress, Community);
                    break;

                case "phaser 3160":
                    xeroxSupplyBehavior = new XeroxPhaser3160(IPAddress, Community);
                    break;

                default:
                    {
                        return base.GetTonerLevels();
                    }
            }
            List<Supply> _listSuppliesXerox = new List<Supply>();
            _listSuppliesXerox = xeroxSupplyBehavior.GetSuppliesList();
            foreach (Supply xeroxSupply in _listSuppliesXerox)
            {
                switch (xeroxSupply.ColorantValue)
                {
                    case Enum_TonerTypes.Black:
                        _tonerLevels.LevelTonerBlack = xeroxSupply.Level;
                        break;
                    case Enum_TonerTypes.Cyan:
                        _tonerLevels.LevelTonerCyan = xeroxSupply.Level;
                        break;
                    case Enum_TonerTypes.Magenta:
                        _tonerLevels.LevelTonerMagenta = xeroxSupply.Level;
                        break;
                    case Enum_TonerTypes.Yellow:
                        _tonerLevels.LevelTonerYellow = xeroxSupply.Level;
                        break;
                }
            }
            return _tonerLevels;
        }
        /// <summary>
        /// A model matching one of the six cases gets its reader's list returned unchanged, even
        /// when empty. If the reader throws, the error goes to FeedBack and the generic walk below
        /// runs; unmatched models go straight to it. The walk reads each supply row in separate
        /// passes (description, colorant index, color, then capacity, type and level) and finally
        /// parses part numbers and serials out of the descriptions.
        /// </summary>
        public override List<Supply> GetSuppliesList()
        {
            IXeroxSupplyBehavior xeroxSupplyBehavior = null;
            _suppliesList = new List<Supply>();
            switch (Model.ToLower())
            {
                case "phaser 3160":
                    xeroxSupplyBehavior = new XeroxPhaser3160(IPAddress, Community);
                    break;

                case "phaser 3200mfp":
                    xeroxSupplyBehavior = new XeroxPhaser3200MFP(IPAddress, Community);
                    break;

                case "phaser 3250":
                    xeroxSupplyBehavior = new XeroxPhaser3250(IPAddress, Community);
                    break;

                case "workcentre 7335":
                    xeroxSupplyBehavior = new XeroxWorkCentre7335(IPAddress, Community);
                    break;

                case "workcentre 7132":
                    xeroxSupplyBehavior = new XeroxWorkCentre7132(IPAddress, Community);
                    break;

                case "colorqube 8570dn":
                    xeroxSupplyBehavior = new ColorQube8570(IPAddress, Community);
                    break;
            }
            try
            {
                if (xeroxSupplyBehavior != null)
                {
                    _suppliesList = xeroxSupplyBehavior.GetSuppliesList();
                    return _suppliesList;
                }
            }
            catch(Exception e)
            {
                // _suppliesList is still the empty list created above when this runs, so the
                // generic walk starts from scratch.
                this.FeedBack = this.FeedBack + "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao buscar contadores especificos por modelo. Description: "+e.Message;
            }
            // Supply rows are numbered from 1, and reading stops at the first description that
            // throws or is empty, so list position j holds row j+1 in every later pass.
            string descOid = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int i = 1;
            Supply supply;
            while (true)
            {
                supply = new Supply();
                try
                {
                    supply.Description = Snmp.ReadOID(this.IPAddress, this.Community, descOid + i.ToString());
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
                i = i + 1;
            }
            // A failed colorant read sets index 0, which routes that supply to the description
            // keyword test in the next pass.
            string colorantIndex = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int j = 0; j < _suppliesList.Count; j++)
            {
                supply = _suppliesList[j];
                try
                {
                    supply.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(this.IPAddress, this.Community, colorantIndex + Convert.ToString(j + 1)));
                }
                catch
                {
                    supply.ColorantIndex = 0;
                }
            }
            string colorOid = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int k = 0; k < _suppliesList.Count; k++)
            {
                supply = _suppliesList[k];
                try
                {
                    // Index 0 means no colorant row to read: the color is taken from the
                    // description, testing black, then cyan, magenta and yellow, with Unknown when
                    // none match.
                    if (supply.ColorantIndex == 0)
                    {
                        if (supply.Description.ToLower().IndexOf("black") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.Black;
                        }
                        else if (supply.Description.ToLower().IndexOf("cyan") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (supply.Description.ToLower().IndexOf("magenta") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if (supply.Description.ToLower().IndexOf("yellow") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.Yellow;
                        }
                        else
                        {
                            supply.ColorantValue = Enum_TonerTypes.Unknown;
                        }
                    }
                    else
                    {
                        // Otherwise the colorant row's text is read and matched yellow first, then
                        // magenta, "cian" or "cyan", then black; with no match ColorantValue keeps
                        // whatever value the Supply already has. Any exception in this supply's
                        // lookup marks it Unknown.
                        string color = Snmp.ReadOID(this.IPAddress, Community, colorOid + supply.ColorantIndex.ToString());
                        if (color.ToLower().IndexOf("yellow") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.Yellow;
                        }
                        else if (color.ToLower().IndexOf("magenta") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if ((color.ToLower().IndexOf("cian") > -1) || (color.ToLower().IndexOf("cyan") > -1))
                        {
                            supply.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (color.ToLower().IndexOf("black") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.Black;
                        }
                    }
                }
                catch
                {
                    supply.ColorantValue = Enum_TonerTypes.Unknown;
                }
            }
            string maxOid = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string valueOid = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string typeOid = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string unitOid = ".1.3.6.1.2.1.43.11.1.1.7.1.";
            for (int l = 0; l < _suppliesList.Count; l++)
            {
                supply = _suppliesList[l];
                try
                {
                    // MaxCapacity and Unit share one try, so if the unit read fails, MaxCapacity
                    // becomes -999 even when its own read succeeded, and Unit keeps its prior
                    // value.
                    supply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(this.IPAddress, this.Community, maxOid + Convert.ToString(l + 1)));
                    supply.Unit = Convert.ToInt32(Snmp.ReadOID(this.IPAddress, this.Community, unitOid + Convert.ToString(l + 1)));
                    // Unit code 13 values are scaled by 3.09 and rounded to a whole number: a raw
                    // 1000 becomes 3090. Math.Round on a decimal rounds halves to the even
                    // neighbour by default. If the scaled value does not fit an int, the catch
                    // multiplies the raw value by 3 instead.
                    if (supply.Unit == 13)
                    {
                        try
                        {
                            double valueMax = Convert.ToDouble(supply.MaxCapacity) * 3.09;
                            supply.MaxCapacity = Convert.ToInt32(Math.Round(Convert.ToDecimal(valueMax), 0));
                        }
                        catch
                        {
                            supply.MaxCapacity = supply.MaxCapacity * 3;
                        }
                    }
                    else if (supply.Unit == 19)
                    {
                        // Unit code 19 marks the capacity as -2, and such supplies skip
                        // CalcStatusSupply at the end of the method.
                        supply.MaxCapacity = -2;
                    }
                }
                catch
                {
                    supply.MaxCapacity = -999;
                }
                try
                {
                    supply.Type = Convert.ToInt32(Snmp.ReadOID(this.IPAddress, this.Community, typeOid + Convert.ToString(l + 1)));
                }
                catch
                {
                    // Type falls back to 2 when its read fails.
                    supply.Type = 2;
                }
                try
                {
                    // Level uses the same row index and the same unit-13 scaling as MaxCapacity,
                    // so both stay on one scale; a failed read gives -999.
                    supply.Level = Convert.ToInt32(Snmp.ReadOID(this.IPAddress, this.Community, valueOid + Convert.ToString(l + 1)));
                    if (supply.Unit == 13)
                    {
                        try
                        {
                            double valueLevel = Convert.ToDouble(supply.Level) * 3.09;
                            supply.Level = Convert.ToInt32(Math.Round(Convert.ToDecimal(valueLevel), 0));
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
                // DateTime.Now records local time for every supply, including those whose reads
                // failed.
                supply.DateTimeRead = DateTime.Now;
            }
            // Each description is tested against several formats in order, and the first keyword
            // found decides the branch; "s/n:crum" comes before "s/n", and "reorder number"
            // excludes "reorder numbers", because the shorter keyword also matches the longer
            // text. Any exception while slicing is caught and clears PartNumber, though
            // Description may already have been rewritten.
            foreach (Supply supply2 in _suppliesList)
            {
                try
                {
                    if (supply2.Description.ToLower().IndexOf("p/n") > -1)
                    {
                        int descStart = supply2.Description.LastIndexOf(" ");
                        int descLength = supply2.Description.Length;
                        // Without a parenthesis, the part number is the text after the last space,
                        // and Description becomes the text before the first comma plus " (part
                        // number)". Example: "Black Toner, P/N 106R01294" gives PartNumber
                        // "106R01294" and Description "Black Toner (106R01294)". A description
                        // with no comma makes Substring throw and ends in the catch.
                        if (supply2.Description.IndexOf("(") == -1)
                        {
                            descLength = supply2.Description.Length - descStart;
                            string partNumber = supply2.Description.Substring(descStart, descLength).Trim();
                            supply2.PartNumber = partNumber;
                            supply2.Description = supply2.Description.Substring(0, supply2.Description.IndexOf(",")) + " (" + supply2.PartNumber + ")";
                        }
                        else if (supply2.Description.ToLower().IndexOf("110 v") > -1)
                        {
                            // With "110 v", the part number starts 14 characters before the last
                            // space and runs up to the last "("; continue then skips the capacity
                            // table and CalcStatusSupply for this supply.
                            descStart = descStart - 14;
                            descLength = supply2.Description.LastIndexOf("(");
                            supply2.PartNumber = supply2.Description.Substring(descStart, descLength - descStart).Trim();
                            supply2.Description = supply2.Description.Substring(0, supply2.Description.IndexOf(",")) + " (" + supply2.PartNumber + ")";
                            continue;
                        }
                        else
                        {
                            // Otherwise the part number lies between the last space and the first
                            // "("; if the "(" comes before that space, the length is negative and
                            // the Substring below throws into the catch.
                            descLength = supply2.Description.IndexOf("(") - descStart;
                        }
                        // When PartNumber is still empty, this second stage extracts the text
                        // between the last space and the first "(" and rebuilds Description the
                        // same way as above.
                        if (supply2.PartNumber.Length == 0)
                        {
                            string partNumber2 = supply2.Description.Substring(descStart, descLength).Trim();
                            supply2.PartNumber = partNumber2;
                            supply2.Description = supply2.Description.Substring(0, supply2.Description.IndexOf(",")) + " (" + supply2.PartNumber + ")";
                            // For rebuilt descriptions containing "genuine xerox" in any letter
                            // case and none of the six listed codes, Description is cut to the
                            // text after that phrase, followed by the part number in parentheses.
                            if ((supply2.Description.ToLower().IndexOf("108r00723") == -1) && (supply2.Description.ToLower().IndexOf("108r00724") == -1) && (supply2.Description.ToLower().IndexOf("108r00725") == -1) && (supply2.Description.ToLower().IndexOf("108r00727") == -1) && (supply2.Description.ToLower().IndexOf("108r00676") == -1) && (supply2.Description.ToLower().IndexOf("109r00754") == -1) && (supply2.Description.ToLower().IndexOf("genuine xerox") > -1))
                            {
                                descStart = supply2.Description.IndexOf("genuine xerox") + "genuine xerox".Length + 1;
                                descLength = supply2.Description.Length - descStart;
                                supply2.Description = supply2.Description.Substring(descStart, descLength).Trim() + " (" + supply2.PartNumber + ")";
                            }
                        }
                    }
                    else if (supply2.Description.ToLower().IndexOf("s/n:crum") > -1)
                    {
                        // The serial starts nine characters past the match, skipping the
                        // eight-character keyword and one more character. Example: "Drum S/N:CRUM
                        // 12345" gives SerialNumber "12345" and Description "Drum ".
                        int descStart = supply2.Description.ToLower().IndexOf("s/n:crum");
                        supply2.SerialNumber = supply2.Description.Substring(descStart + 9);
                        supply2.Description = supply2.Description.Substring(0, descStart);
                    }
                    else if (supply2.Description.ToLower().IndexOf("s/n") > -1)
                    {
                        // Here the serial keeps the "S/N" text itself and everything after it, and
                        // Description keeps only what comes before.
                        int descStart = supply2.Description.ToLower().IndexOf("s/n");
                        supply2.SerialNumber = supply2.Description.Substring(descStart);
                        supply2.Description = supply2.Description.Substring(0, descStart);
                    }
                    else if (supply2.Description.ToLower().IndexOf(", pn") > -1)
                    {
                        // Same slicing as the P/N branch for the no-parenthesis and "110 v" cases,
                        // including the continue that skips the capacity table.
                        int descStart = supply2.Description.LastIndexOf(" ");
                        int descLength = supply2.Description.Length;
                        if (supply2.Description.IndexOf("(") == -1)
                        {
                            descLength = supply2.Description.Length - descStart;
                            string partNumber3 = supply2.Description.Substring(descStart, descLength).Trim();
                            supply2.PartNumber = partNumber3;
                            supply2.Description = supply2.Description.Substring(0, supply2.Description.IndexOf(",")) + " (" + supply2.PartNumber + ")";
                        }
                        else if (supply2.Description.ToLower().IndexOf("110 v") > -1)
                        {
                            descStart = descStart - 14;
                            descLength = supply2.Description.LastIndexOf("(");
                            supply2.PartNumber = supply2.Description.Substring(descStart, descLength - descStart).Trim();
                            supply2.Description = supply2.Description.Substring(0, supply2.Description.IndexOf(",")) + " (" + supply2.PartNumber + ")";
                            continue;
                        }
                        else
                        {
                            descLength = supply2.Description.IndexOf("(") - descStart;
                        }
                    }
                    else if ((supply2.Description.ToLower().IndexOf("reorder number") > -1) && (supply2.Description.ToLower().IndexOf("reorder numbers") == -1))
                    {
                        // A single reorder number is the last word; Description becomes the text
                        // before the first comma with the number appended in parentheses, without
                        // a space before them.
                        supply2.PartNumber = supply2.Description.Substring(supply2.Description.LastIndexOf(" ")).Trim();
                        supply2.Description = supply2.Description.Substring(0, supply2.Description.IndexOf(",")) + "(" + supply2.PartNumber + ")";
                    }
                    else if (supply2.Description.ToLower().IndexOf("reorder numbers") > -1)
                    {
                        // With "(standard capacity)" present, the part number is the text between
                        // the last space and the last comma with commas removed; otherwise it is
                        // everything from the last comma onward.
                        if (supply2.Description.ToLower().IndexOf("(standard capacity)") > -1)
                            supply2.PartNumber = supply2.Description.Substring(supply2.Description.LastIndexOf(" "), supply2.Description.LastIndexOf(",") - supply2.Description.LastIndexOf(" ")).Trim().Replace(",", "");
                        else
                            supply2.PartNumber = supply2.Description.Substring(supply2.Description.LastIndexOf(","));
                        supply2.Description = supply2.Description.Substring(0, supply2.Description.IndexOf(",")) + "(" + supply2.PartNumber + ")";
                    }
                }
                catch
                {
                    supply2.PartNumber = "";
                }
                // Listed part numbers, matched in any letter case, replace MaxCapacity with a
                // fixed value, overriding whatever was read and scaled from SNMP; other part
                // numbers keep the read value.
                if (supply2.PartNumber.Length > 0)
                {
                    switch (supply2.PartNumber.ToLower())
                    {
                        case "108r00668":
                        case "108r00669":
                        case "108r00670":
                        case "108r00671":
                            supply2.MaxCapacity = 3000;
                            break;
                        case "108r00672":
                            supply2.MaxCapacity = 6000;
                            break;
                        case "108r00688":
                            supply2.MaxCapacity = 1000;
                            break;
                        case "108r00723":
                        case "108r00724":
                        case "108r00725":
                        case "108r00727":
                            supply2.MaxCapacity = 3400;
                            break;
                        case "108r00676":
                            supply2.MaxCapacity = 30000;
                            break;
                        case "113r00711":
                            supply2.MaxCapacity = 10000;
                            break;
                        case "113r00712":
                            supply2.MaxCapacity = 19000;
                            break;
                        case "108r00717":
                        case "108r00718":
                            supply2.MaxCapacity = 200000;
                            break;
                        case "108r00675":
                            supply2.MaxCapacity = 10000;
                            break;
                        case "006r01275":
                            supply2.MaxCapacity = 20000;
                            break;
                        case "106r01294":
                            supply2.MaxCapacity = 35000;
                            break;
                        case "108r00746":
                        case "108r00747":
                        case "108r00748":
                        case "108r00749":
                            supply2.MaxCapacity = 14000;
                            break;
                        case "113r00736":
                            supply2.MaxCapacity = 30000;
                            break;
                        case "106r01218":
                        case "106r01219":
                        case "106r01220":
                            supply2.MaxCapacity = 12000;
                            break;
                        case "106r01221":
                            supply2.MaxCapacity = 18000;
                            break;
                        case "115r00055":
                        case "115r00056":
                            supply2.MaxCapacity = 100000;
                            break;
                        case "106r01316":
                            supply2.MaxCapacity = 12000;
                            break;
                        case "106r01317":
                        case "106r01318":
                        case "106r01319":
                            supply2.MaxCapacity = 14000;
                            break;
                        case "108r00774":
                        case "108r00775":
                        case "108r00776":
                        case "108r00777":
                            supply2.MaxCapacity = 30000;
                            break;
                        case "115r00059":
                            supply2.MaxCapacity = 150000;
                            break;
                        case "106r01368":
                            supply2.MaxCapacity = 22000;
                            break;
                        case "108r00815":
                        case "108r00816":
                            supply2.MaxCapacity = 120000;
                            break;
                    }
                }
                // Unit-19 supplies, whose MaxCapacity was set to -2, are left without a computed
                // status.
                if (supply2.Unit != 19)
                    supply2.CalcStatusSupply();
            }
            return _suppliesList;
        }
    }
}
