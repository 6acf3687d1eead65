/*
 * Implements IDeviceModel for a device whose counters all come from vendor SNMP OIDs.
 * GetCountersList builds a general counter, a fax-received counter and a scan counter. It adds
 * each to the list only when its total is above zero, so the list can hold none, some or all
 * three. The model name and serial number come from standard OIDs. Firmware and MAC are empty
 * strings, and color and scan support are fixed to true.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    public class MFC_T810W : IDeviceModel
    {
        private string _IpAddress = "";
        private string _Community = "";
        private Trace _trace = null;
        private TonerLevels level = null;

        public MFC_T810W(string ipAddress, string community, Trace trace)
        {
            _IpAddress = ipAddress;
            _Community = community;
            _trace = trace;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> lstCounters = new List<Counter>();

            bool valReadingOK = false;

            int val;

            //Counter Geral
            Counter counter = new Counter(CounterType.General);
            // Every read below reuses val, and a TryParse failure leaves the target field at the
            // value the Counter constructor gave it.
            valReadingOK = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.3"), out val);
            if (valReadingOK)
            {
                counter.Mono = val;
            }
            valReadingOK = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.2"), out val);
            if (valReadingOK)
            {
                counter.Color = val;
            }
            // Total is the sum of the two reads, so Mono 900 and Color 100 give 1000. If both
            // reads fail, Total is the sum of the values the constructor set.
            counter.Total = counter.Mono + counter.Color;
            // A zero total drops the general counter from the list, so callers may get no general
            // entry.
            if (counter.Total > 0)
            {
                lstCounters.Add(counter);
            }

            //Contador Recebimento de Fax
            Counter counterFax = new Counter(CounterType.FaxReceived);
            valReadingOK = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.1.1.3.1"), out val);
            if (valReadingOK)
            {
                // Only a mono value is read for received faxes.
                counterFax.Mono = val;
            }
            // Total is added to, not assigned, so the result starts from whatever Total the
            // constructor set before Mono is added to it.
            counterFax.Total += counterFax.Mono;
            if (counterFax.Total > 0)
            {
                lstCounters.Add(counterFax);
            }

            //Contador Scan
            Counter counterScan = new Counter(CounterType.Scan);
            // The scan count sums two OIDs, so replies of 40 and 10 give Mono 50. If the first
            // read fails, the second is added to the constructed Mono.
            valReadingOK = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.1"), out val);
            if (valReadingOK)
            {
                counterScan.Mono = val;
            }
            valReadingOK = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.3"), out val);
            if (valReadingOK)
            {
                counterScan.Mono += val;
            }

            // Scan is counted as mono only, so Total simply mirrors the summed Mono.
            counterScan.Total = counterScan.Mono;
            if (counterScan.Total > 0)
            {
                lstCounters.Add(counterScan);
            }

            return lstCounters;
        }

        /// <summary>prtGeneralPrinterName.</summary>
        public string LoadModel()
        {
            // The model name comes from a standard OID, unlike the vendor OIDs used for the
            // counters.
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
            // Fixed answers that are not queried from the device.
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

        /// <summary>The rule reads no supplies of its own: the empty list leaves them to the generic reading.</summary>
        public List<Supply> GetSuppliesList()
        {
            return new List<Supply>();
        }
    }
}
