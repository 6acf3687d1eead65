/*
 * Builds General, Print and Copy counters from SNMP for one device model. For each counter it
 * reads a total OID and a mono OID, then derives colour as total minus mono. A counter is left out
 * when its Total is not above zero, so the returned list can hold anywhere from zero to three
 * entries.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{

    /// <summary>
    /// Trabalha com a Ricoh Pro C7110X
    /// </summary>
    public class CounterType39: IRicohCounterBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;


        public CounterType39(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        /// <summary>
        /// Retorna a lista de contadores / tipos
        /// </summary>
        /// <returns></returns>
        public List<Counter> GetCountersList()
        {
            List<Counter> cListR = new List<Counter>();
            int i;
            bool b;

            //Contador General
            Counter c = new Counter(CounterType.General);
            // The General total comes from the standard printer MIB marker counter; the other
            // reads use vendor OIDs.
            b = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out i);
            if (b)
                c.Total = i;
            
            b = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.22"), out i);
            if (b)
            {
                c.Mono = i;
                // Colour is derived rather than read, e.g. Total 10000 and Mono 7000 give Color
                // 3000. When the mono read fails, Mono and Color keep their constructor values.
                c.Color = (c.Total - c.Mono);
            }
            // The filter uses Total only, so a counter whose total read failed is dropped even if
            // its mono read worked.
            if (c.Total > 0) cListR.Add(c);
          
            //Contador Print
            c = new Counter(CounterType.Print);
            // The Print total and Print mono come from neighbouring vendor OIDs in the same table
            // as the General mono.
            b = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.8"), out i);
            if (b)
                c.Total = i;
            b = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out i);
            if (b)
            {
                c.Mono = i;
                c.Color = (c.Total - c.Mono);
            }
            if (c.Total > 0) cListR.Add(c);

            //Contador Copy
            c = new Counter(CounterType.Copy);
            // The Copy total is read from a single scalar OID, unlike the table OIDs used for
            // Print.
            b = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out i);
            if (b)
                c.Total = i;
            b = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out i);
            if (b)
            {
                c.Mono = i;
                c.Color = (c.Total - c.Mono);
            }
            if (c.Total > 0) cListR.Add(c);

            // The order of entries is fixed as General, Print, Copy, with gaps wherever a counter
            // was filtered out.
            return cListR;
        }
    }
}
