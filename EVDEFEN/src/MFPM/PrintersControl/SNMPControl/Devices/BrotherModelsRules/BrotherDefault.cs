/*
 * Reads a Brother device's page counters over SNMP and returns one entry per counter type
 * (General, Copy, Print, Scan) whose total is positive. Each block builds a fresh Counter and
 * parses the SNMP answer with int.TryParse. When the answer is not a number, Mono keeps its
 * starting value, so an unreadable or zero counter is left out of the list instead of raising an
 * error. The constructor only stores the address, community and trace used by the reads.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    public partial class BrotherDefault : IDeviceModel
    {
        #region Propriedades
        private string _IpAddress = "";
        private string _Community = "";
        private Commons.Core.TraceControl.Trace _trace = null;
        private TonerLevels level = null;
        #endregion
        public BrotherDefault(string ipAddress, string community, Commons.Core.TraceControl.Trace trace)
        {
            _IpAddress = ipAddress;
            _Community = community;
            _trace = trace;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> counterList = new List<Counter>();
            bool ok = false;
            int value = 0;
            Counter counterDefault = null;

            // Contador geral
            counterDefault = new Counter(CounterType.General);
            ok = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (ok)
            {
                counterDefault.Mono = value;
            }
            // Total is increased by Mono rather than assigned, so it ends as Mono plus whatever
            // Total the new Counter starts with; every block below follows the same pattern.
            counterDefault.Total += counterDefault.Mono;
            // A counter whose total is zero or negative is skipped, so the list can be empty, and
            // the entries present always keep the order General, Copy, Print, Scan.
            if (counterDefault.Total > 0) counterList.Add(counterDefault);

            // Contadores Copy
            counterDefault = new Counter(CounterType.Copy);
            ok = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.2"), out value);
            if (ok)
            {
                counterDefault.Mono = value;
            }

            counterDefault.Total += counterDefault.Mono;
            if (counterDefault.Total > 0) counterList.Add(counterDefault);

            // Contadores Print
            counterDefault = new Counter(CounterType.Print);
            ok = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.1"), out value);
            if (ok)
            {
                counterDefault.Mono = value;
            }

            counterDefault.Total += counterDefault.Mono;
            if (counterDefault.Total > 0) counterList.Add(counterDefault);

            // Contadores Scan
            counterDefault = new Counter(CounterType.Scan);
            // The Scan counter combines three separate readings: the first sets Mono and the next
            // two add to it, and any that fail to parse add nothing. For example, 100, an
            // unreadable answer and 40 give Mono 140.
            ok = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.1"), out value);
            if (ok)
            {
                counterDefault.Mono = value;
            }
            ok = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.3"), out value);
            if (ok)
            {
                counterDefault.Mono += value;
            }
            ok = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.2"), out value);
            if (ok)
            {
                counterDefault.Mono += value;
            }
            counterDefault.Total += counterDefault.Mono;
            if (counterDefault.Total > 0) counterList.Add(counterDefault);

            return counterList;
        }
    }
}
