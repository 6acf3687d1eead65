/*
 * Builds a single General counter from four vendor SNMP OIDs. Mono is the sum of two readings and
 * Color the sum of two others. Total is their sum, computed only when either part is above zero,
 * so the returned list holds either zero entries or one.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class RicohMPC501: IRicohCounterBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;


        public RicohMPC501(string ip, bool isColor, string snmpCommunity)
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
            int intToner = 0;
            int intToner2 = 0;
            int intTonerNew = 0;
            int intTonerNew2 = 0;
            bool b = false;
            bool b1 = false;
            bool b2 = false;
            bool b3 = false;

            Counter c = new Counter(CounterType.General);
            b = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out intToner);
            b1 = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.18"), out intToner2);

            // Both readings must parse. If either fails, Mono keeps the constructor value; for
            // example, 1200 and 300 give Mono 1500.
            if (b && b1)
            {
                c.Mono = intToner + intToner2;
            }

            b2 = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.11"), out intTonerNew);
            b3 = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.5"), out intTonerNew2);

            // The colour sum follows the same rule, so a single failed read leaves Color at its
            // constructor value.
            if (b2 && b3)
                c.Color = intTonerNew + intTonerNew2;
            
            // Total is derived here rather than read from the device; for example, Mono 1500 plus
            // Color 800 gives Total 2300. If only the colour reads failed, Total equals Mono plus
            // whatever Color the constructor set.
            if (c.Mono > 0 || c.Color > 0)
            {
                c.Total = c.Mono + c.Color;
                cListR.Add(c);
            }
            return cListR;
        }
    }
}
