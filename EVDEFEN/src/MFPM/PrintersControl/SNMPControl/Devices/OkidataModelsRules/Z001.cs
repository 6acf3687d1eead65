/*
 * Reads one general page counter over SNMP from the standard marker life-count object and returns
 * it in a list. The list is empty when the reply is not an integer or is not above zero, and any
 * exception from Snmp.ReadOID reaches the caller.
 */
namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    internal class Z001 : IOkidataCountersBehavior
    {
        private string _ip, _community;
        public Z001(string ip, string community) { _ip = ip; _community = community; }

        public System.Collections.Generic.List<Counter> GetCounterssList()
        {
            System.Collections.Generic.List<Counter> list = new System.Collections.Generic.List<Counter>();
            int value = 0;
            bool success = false;

            //general
            Counter counter = new Counter(CounterType.General);
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (success)
            {
                counter.Total = value;
                if (counter.Total > 0) list.Add(counter);
            }

            return list;
        }
    }
}
