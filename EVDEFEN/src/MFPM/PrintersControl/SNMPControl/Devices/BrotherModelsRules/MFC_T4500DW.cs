/*
 * Implements IDeviceModel for a device whose counters come from SNMP. GetCountersList reads a mono
 * count from a vendor OID and a total from a standard OID, derives the color count from the two
 * and returns them as one general counter. The model name and serial number are read from standard
 * OIDs. Firmware and MAC return empty strings, and color and scan support are fixed to true.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    public class MFC_T4500DW : IDeviceModel
    {
        private string _IpAddress = "";
        private string _Community = "";
        private Trace _trace = null;

        public MFC_T4500DW(string ipAddress, string community, Trace trace)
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

            Counter counter = new Counter(CounterType.General);
            // A failed or non-numeric reply leaves Mono at the value that
            // Counter(CounterType.General) gave it, and the same holds for Total below.
            valReadingOK = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.1.1.3.3"), out val);
            if (valReadingOK)
            {
                counter.Mono = val;
            }
            valReadingOK = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out val);
            if (valReadingOK)
            {
                counter.Total = val;
            }
            // Example: Total 1500 with Mono 1200 gives Color 300. Mono 1200 with a Total of zero
            // or less gives Color 0. Mono of zero or less makes Color equal to Total, so Total 800
            // gives Color 800.
            if (counter.Mono > 0 && counter.Total > 0)
            {
                counter.Color = counter.Total - counter.Mono;
            }
            else if (counter.Mono > 0)
            {
                counter.Color = 0;
            }
            else
            {
                counter.Color = counter.Total;
            }
            // The one general counter is added even when both reads failed, so the list always has
            // exactly one entry.
            lstCounters.Add(counter);

            return lstCounters;
        }

        /// <summary>prtGeneralPrinterName.</summary>
        public string LoadModel()
        {
            // A failed read returns whatever Snmp.ReadOID gives back, since the reply is returned
            // without checking.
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

        /// <summary>
        /// These answers are fixed and are not read from the device.
        /// </summary>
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

        /// <summary>The rule reads no supplies of its own: the empty list leaves them to the generic reading.</summary>
        public List<Supply> GetSuppliesList()
        {
            return new List<Supply>();
        }
    }
}
