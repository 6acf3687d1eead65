namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    /// <summary>
    /// Counter reader of the C830 and ES4140: the general total with its colour/mono split.
    /// </summary>
    public class Z013 : IOkidataCountersBehavior
    {
        private string _ip, _community;
        public Z013(string ip, string community) { _ip = ip; _community = community; }

        public System.Collections.Generic.List<Counter> GetCounterssList()
        {
            System.Collections.Generic.List<Counter> list = new System.Collections.Generic.List<Counter>();
            int value = 0;

            //general
            Counter counter = new Counter(CounterType.General);
            if (int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value))
            {
                counter.Total = value;
                counter.Mono = value;
                if (int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.140.0"), out value))
                {
                    counter.Color = value;
                    counter.Mono = counter.Total - counter.Color;
                }
                if (counter.Total > 0) list.Add(counter);
            }

            return list;
        }
    }
}
