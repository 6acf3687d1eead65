/*
 * Builds a single general counter for one device from two SNMP reads, a mono count and a colour
 * count, using the address and community stored by the constructor.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFSC5015N: IKyoceraCounterBehavior
    {
        private string _ip, _community;
        public KyoceraFSC5015N(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int mono = 0;
            int color = 0;
            bool result = false;
            //General
            Counter generalCounter = new Counter(CounterType.General);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.2.1.1.3.1.1"), out mono);
            if (result) generalCounter.Mono = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.2.1.1.3.1.2"), out color);
            if (result) generalCounter.Color = color;
            // Total is the sum of whichever parts parsed, so mono 1200 and colour 300 give 1500.
            // The list holds this one counter only when that sum is above zero; otherwise it is
            // empty.
            generalCounter.Total = generalCounter.Mono + generalCounter.Color;
            if (generalCounter.Total > 0) countersList.Add(generalCounter);
            return countersList;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {

        }
    }
}
