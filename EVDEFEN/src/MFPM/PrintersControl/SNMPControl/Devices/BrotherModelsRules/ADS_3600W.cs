/*
 * Device rule for a scanner model whose only live reading is one SNMP scan counter, turned into a
 * list of at most one Scan counter. Every other member returns a fixed answer: empty strings,
 * false, an empty supply list, or true for GetIsScan. So callers get no firmware, MAC, serial,
 * model, status or supplies from it. The constructor only stores the address, community and trace
 * that the SNMP read uses.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    public class ADS_3600W : IDeviceModel
    {

        #region Propriedades internas
        private string _IpAddress = "";
        private string _Community = "";
        private Commons.Core.TraceControl.Trace _trace = null;
        #endregion

        public ADS_3600W(string ipAddress, string community, Commons.Core.TraceControl.Trace trace)
        {
            _IpAddress = ipAddress;
            _Community = community;
            _trace = trace;
        }

        /// <summary>
        /// Returns an empty list when the SNMP answer does not parse as an integer or is zero or
        /// negative. Otherwise it returns one Scan counter with Total copied from Mono, e.g. a
        /// reading of 1200 gives Mono 1200 and Total 1200.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> counterList = new List<Counter>();
            bool ok = false;
            int value = 0;
            Counter counterDefault = null;

            // Contadores Scan
            counterDefault = new Counter(CounterType.Scan);
            ok = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.3"), out value);
            if (ok)
            {
                counterDefault.Mono = value;
            }

            if (counterDefault.Mono > 0)
            {
                counterDefault.Total = counterDefault.Mono;
                counterList.Add(counterDefault);
            }

            return counterList;
        }

        public string GetFirmware()
        {
            return "";
        }

        public bool GetIsColor()
        {
            return false;
        }

        public bool GetIsScan()
        {
            return true;
        }

        public string GetMacAdress()
        {
            return "";
        }

        public string GetSerialNumber()
        {
            return "";
        }

        public bool GetStatusDevice(ref Commons.Core.EnumsControl.Enum_AlertsLevels nivel, ref string status)
        {
            return false;
        }

        public List<Supply> GetSuppliesList()
        {
            return new List<Supply>();
        }

        public string LoadModel()
        {
            return "";
        }

    }
}
