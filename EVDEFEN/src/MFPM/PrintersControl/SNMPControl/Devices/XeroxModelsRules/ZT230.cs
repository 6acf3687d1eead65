using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    /// <summary>
    /// Counter rule of the Zebra ZT230 label printer (Zebra names its rules from this namespace):
    /// the Printer-MIB marker life count as the General counter, all of it in black. The Xerox
    /// counter OIDs of Zebra's generic reading are not read.
    /// </summary>
    public class ZT230 : IZebraCounterBehavior
    {
        private string _ipAddress;
        private string _community;

        public ZT230(string ipAddress, string community)
        {
            _ipAddress = ipAddress;
            _community = community;
        }

        /// <summary>The General counter, or an empty list when the life count is not above zero.</summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            int value;
            Counter general = new Counter(CounterType.General);
            if (int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value))
            {
                general.Total = value;
                general.Mono = value;
            }
            if (general.Total > 0) counters.Add(general);
            return counters;
        }
    }
}
