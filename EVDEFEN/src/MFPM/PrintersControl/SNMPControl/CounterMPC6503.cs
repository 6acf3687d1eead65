/*
 * Reads copy and print counters from one device over SNMP and builds a General counter. The
 * General total comes from a separate device reading at index 49 when that reading parses.
 * Otherwise it is the local Mono + Color sum. Every counter is listed only when its total is above
 * 0.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterMPC6503 : IRicohCounterBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;

        public CounterMPC6503(string ip, bool isColor, string snmpCommunity)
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
            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.32 General#2 - mono
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.32"), out i);
            if (conversionOK) gen.Mono = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.35 General#1 - 1 color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.35"), out i);
            if (conversionOK) gen.Color = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.33 General#3 - Black&Color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.33"), out i);
            // Each colour read after the first adds to Color, so all colour readings that parsed
            // are summed.
            if (conversionOK) gen.Color += i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.34 General#4 - Full Color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.34"), out i);
            if (conversionOK) gen.Color += i;

            gen.Total = gen.Mono + gen.Color;

            if (gen.Total > 0)
            {
                l.Add(gen);
            }
            #endregion

            #region COUNTER PRINT
            // Print
            PrintersControl.SNMPControl.Counter prt = new PrintersControl.SNMPControl.Counter(CounterType.Print);
            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.38 Print#2 - mono
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.38"), out i);
            if (conversionOK) prt.Mono = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.41 Print#3 - 2 color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.41"), out i);
            if (conversionOK) prt.Color = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.39 Print#1 - 1 color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.39"), out i);
            // Added to the 2-colour value read just before, so Print#3, Print#1 and Print#4
            // are summed.
            if (conversionOK) prt.Color += i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.40 Print#4 - 1 color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.40"), out i);
            if (conversionOK) prt.Color += i;

            prt.Total = prt.Mono + prt.Color;

            if (prt.Total > 0)
            {
                l.Add(prt);
            }
            #endregion

            #region COUNTER GENERAL

            PrintersControl.SNMPControl.Counter utot = new PrintersControl.SNMPControl.Counter(CounterType.General);

            // Read before Mono and Color are summed, but only used for Total below.
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.49"), out i);
            
            // gen+prt
            utot.Mono = gen.Mono + prt.Mono;
            // Mono and Color come from the local objects, including one left out of the list.
            utot.Color = gen.Color + prt.Color;

            if (conversionOK)
            {
                // The device figure replaces the sum, so Total may differ from Mono + Color. For
                // example, 3000 + 700 with a reading of 3800 gives 3800.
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
