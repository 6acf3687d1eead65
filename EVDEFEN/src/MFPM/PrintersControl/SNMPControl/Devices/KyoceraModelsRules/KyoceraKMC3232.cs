/*
 * Reads colour-aware counters from one device over SNMP and returns them as Counter objects. These
 * cover a general total, copy, print, received fax and scan jobs, and six paper sizes from A3 to
 * Executive. The constructor stores the address and community used for every Snmp.ReadOID call.
 * GetCountersList makes 32 reads in a fixed order: job counters derive Total from Mono plus Color,
 * scan sums four readings, and paper sizes take Total, Mono and Color as reported. Each counter is
 * appended only when its Total is above zero, so the list follows read order and omits empty
 * categories.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraKMC3232: IKyoceraCounterBehavior
    {
        private string _ip, _community;
        public KyoceraKMC3232(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            // mono and color are only scratch outputs for TryParse. Which one receives a given
            // read has no effect on the result, since each value is copied into the counter field
            // named on the following line.
            int mono = 0;
            int color = 0;
            bool result = false;
            //General
            Counter generalCounter = new Counter(CounterType.General);
            // General has only a Total. If the reply does not parse, the constructor's value
            // stays, and the > 0 test decides inclusion.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out color);
            if (result) generalCounter.Total = color;
            if (generalCounter.Total > 0) countersList.Add(generalCounter);
            //Copy
            Counter copyCounter = new Counter(CounterType.Copy);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.1"), out mono);
            if (result) copyCounter.Mono = mono;
            // Colour is two readings, the .2.3 value assigned and the .2.2 value added. Mono 800,
            // .2.3 = 150 and .2.2 = 50 give Color 200 and Total 1000. A failed mono read leaves
            // the constructor's Mono in the sum.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.3"), out color);
            if (result) copyCounter.Color = color;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.2"), out color);
            if (result) copyCounter.Color += color;
            // Total is computed, not read, so for copy, print and fax it always equals Mono plus
            // Color.
            copyCounter.Total = copyCounter.Mono + copyCounter.Color;
            if (copyCounter.Total > 0) countersList.Add(copyCounter);
            //Print
            Counter printCounter = new Counter(CounterType.Print);
            // Print and fax repeat the copy pattern, changing only the second-to-last arc: .1 for
            // print, .3 for fax, against .2 for copy.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.1"), out mono);
            if (result) printCounter.Mono = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.3"), out color);
            if (result) printCounter.Color = color;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.2"), out color);
            if (result) printCounter.Color += color;
            printCounter.Total = printCounter.Mono + printCounter.Color;
            if (printCounter.Total > 0) countersList.Add(printCounter);
            //FaxReceived
            Counter faxReceiveCounter = new Counter(CounterType.FaxReceived);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.3.1"), out mono);
            if (result) faxReceiveCounter.Mono = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.3.3"), out color);
            if (result) faxReceiveCounter.Color = color;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.3.2"), out color);
            if (result) faxReceiveCounter.Color += color;
            faxReceiveCounter.Total = faxReceiveCounter.Mono + faxReceiveCounter.Color;
            if (faxReceiveCounter.Total > 0) countersList.Add(faxReceiveCounter);
            //Scan
            Counter scanCounter = new Counter(CounterType.Scan);
            // Scan has no mono/colour split. Four readings are summed into Total, skipping any
            // that do not parse, so 10, 20, 0 and 5 give 35.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.2"), out color);
            if (result) scanCounter.Total = color;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.1"), out color);
            if (result) scanCounter.Total += color;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.3"), out color);
            if (result) scanCounter.Total += color;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.4"), out color);
            if (result) scanCounter.Total += color;
            if (scanCounter.Total > 0) countersList.Add(scanCounter);
            //A3
            Counter A3Counter = new Counter(CounterType.A3);
            // Paper sizes read Total, Mono and Color from the .6, .7 and .8 branches with the same
            // last arc. Total is taken as reported and never checked against Mono plus Color. A
            // size with zero Total is dropped even if its parts are nonzero.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.1"), out mono);
            if (result) A3Counter.Total = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.1"), out mono);
            if (result) A3Counter.Mono = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.1"), out color);
            if (result) A3Counter.Color = color;
            if (A3Counter.Total > 0) countersList.Add(A3Counter);
            //A4
            Counter A4Counter = new Counter(CounterType.A4);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.3"), out mono);
            if (result) A4Counter.Total = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.3"), out mono);
            if (result) A4Counter.Mono = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.3"), out color);
            if (result) A4Counter.Color = color;
            if (A4Counter.Total > 0) countersList.Add(A4Counter);
            //A5
            Counter A5Counter = new Counter(CounterType.A5);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.5"), out mono);
            if (result) A5Counter.Total = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.5"), out mono);
            if (result) A5Counter.Mono = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.5"), out color);
            if (result) A5Counter.Color = color;
            if (A5Counter.Total > 0) countersList.Add(A5Counter);
            //Oficio
            Counter OficioCounter = new Counter(CounterType.Oficio);
            // Oficio uses last arc .8 and Letter .9. Executive below uses .7 but is read last, so
            // it ends the returned list.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.8"), out mono);
            if (result) OficioCounter.Total = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.8"), out mono);
            if (result) OficioCounter.Mono = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.8"), out color);
            if (result) OficioCounter.Color = color;
            if (OficioCounter.Total > 0) countersList.Add(OficioCounter);
            //Letter
            Counter letterCounter = new Counter(CounterType.Letter);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.9"), out mono);
            if (result) letterCounter.Total = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.9"), out mono);
            if (result) letterCounter.Mono = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.9"), out color);
            if (result) letterCounter.Color = color;
            if (letterCounter.Total > 0) countersList.Add(letterCounter);
            //Ejecutive
            Counter executiveCounter = new Counter(CounterType.Executive);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.7"), out mono);
            if (result) executiveCounter.Total = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.7"), out mono);
            if (result) executiveCounter.Mono = mono;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.7"), out color);
            if (result) executiveCounter.Color = color;
            if (executiveCounter.Total > 0) countersList.Add(executiveCounter);
            // The list can be empty but is never null.
            return countersList;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
           
        }
    }
}
