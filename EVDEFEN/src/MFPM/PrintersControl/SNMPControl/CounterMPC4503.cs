/*
 * Reads copy and print counters from one device over SNMP and builds a General counter from them.
 * The General total is taken from the device's lifetime page count when that reading parses, and
 * from the local sum when it does not.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterMPC4503 : IRicohCounterBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;

        public CounterMPC4503(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<PrintersControl.SNMPControl.Counter> GetCountersList()
        {
            List<Counter> l = new List<Counter>();
            int i = 0;
            bool conversionOK;

            #region COUNTER GENERAL
            // General
            PrintersControl.SNMPControl.Counter gen = new PrintersControl.SNMPControl.Counter(CounterType.Copy);

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.18 General#2 - mono
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.18"), out i);
            // Despite the name gen, this is a Copy counter. Mono comes from index 18 and Color
            // from index 17.
            if (conversionOK) gen.Mono = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.17 General#1 - 1 color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.17"), out i);
            if (conversionOK) gen.Color = i;

            gen.Total = gen.Mono + gen.Color;

            if (gen.Total > 0)
            {
                l.Add(gen);
            }
            #endregion

            #region COUNTER PRINT
            // Print
            PrintersControl.SNMPControl.Counter prt = new PrintersControl.SNMPControl.Counter(CounterType.Print);

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.37 Print#2 - mono
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.37"), out i);
            if (conversionOK) prt.Mono = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.38 Print#1 - 2 colores
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.38"), out i);
            if (conversionOK) prt.Color = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.39 Print#3 - 1 color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.39"), out i);
            // The 1-colour reading from index 39 is added onto the 2-colour reading from index 38.
            if (conversionOK) prt.Color += i;

            prt.Total = prt.Mono + prt.Color;

            // A counter is listed only when its total is above 0, and that rule applies to all
            // three counters here.
            if (prt.Total > 0)
            {
                l.Add(prt);
            }
            #endregion

            #region COUNTER GENERAL
            // General
            PrintersControl.SNMPControl.Counter utot = new PrintersControl.SNMPControl.Counter(CounterType.General);

            // This is the standard Printer MIB lifetime count, read here and used further down for
            // the General total.
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out i);
            
            //gen+prt
            utot.Mono = gen.Mono + prt.Mono;
            // Mono and Color are summed from the local Copy and Print objects, including one that
            // was left out of the list.
            utot.Color = gen.Color + prt.Color;

            if (conversionOK)
            {
                // The device's own total replaces the local sum. For example, Mono 900 and Color
                // 300 can still show a Total of 1250.
                utot.Total = i;
            }
            else
            {
                utot.Total = utot.Mono + utot.Color;
            }

            if (utot.Total > 0)
            {
                l.Add(utot);
            }
            #endregion

            return l;
        }
    }
}
