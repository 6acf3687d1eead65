/*
 * Reads two page counters from one device over SNMP, the general total and the A4 total. Each
 * comes from a single read that must parse as an int, and only counters whose total is above zero
 * are returned.
 */
using System.Collections.Generic;


namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxWorkCentreM20i : IXeroxCounterBehavior
    {

        private string _ip;
        private string _community;

        public XeroxWorkCentreM20i(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }
        /// <summary>
        /// The list holds zero, one or two counters depending on which reads parse to a positive
        /// value, with General always placed before A4.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            //Los "1" que aparecen en el SNMP es el número de "place" dentro de la ruta del objeto totalizador (con la que se obtiene)

            List<Counter> countersList = new List<Counter>();
            int intTemp = 0;
            bool boolTemp = false;

            Counter newCounter = new Counter(CounterType.General);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.1"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.A4);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.3"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            return countersList;
        }
    }
}
