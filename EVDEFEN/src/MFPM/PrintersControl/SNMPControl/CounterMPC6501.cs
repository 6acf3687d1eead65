/*
 * Reads copy and print counters from one device over SNMP and sums them into a General counter.
 * Copy has one mono reading and three colour readings. Print has one mono reading and three colour
 * readings. Each colour reading after the first is added with +=. Every counter is listed only
 * when its total is above 0.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterMPC6501 : IRicohCounterBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;

        public CounterMPC6501(string ip, bool isColor, string snmpCommunity)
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
            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.58 General#2 - mono
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.58"), out i);
            if (conversionOK) gen.Mono = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.57 General#1 - 1 color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.57"), out i);
            // Index 57 sets Color, and indices 59 and 60 are added onto it below.
            if (conversionOK) gen.Color = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.59 General#3 - Black&Color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.59"), out i);
            if (conversionOK)
            {
                gen.Color += i;
            }

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.60 General#4 - Full Color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.60"), out i);
            if (conversionOK)
            {
                gen.Color += i;
            }

            // Copy Total is the sum of its mono and colour figures.
            gen.Total = gen.Mono + gen.Color;
            if (gen.Total > 0)
            {
                l.Add(gen);
            }
            #endregion

            #region COUNTER PRINT
            // Print
            PrintersControl.SNMPControl.Counter prt = new PrintersControl.SNMPControl.Counter(CounterType.Print);
            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.62 Print#2 - mono
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.62"), out i);
            // Print mono comes from index 62, and the colour value starts with index 63.
            if (conversionOK) prt.Mono = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.63 Print#3 - 2 color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.63"), out i);
            if (conversionOK) prt.Color = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.64 Print#4 - 1 color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.64"), out i);
            if (conversionOK) prt.Color += i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.61 Print#1 - 1 color
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.61"), out i);
            if (conversionOK) prt.Color += i;

            // Print#3, Print#4 and Print#1 are all added into the one Color figure.
            prt.Total = prt.Mono + prt.Color;

            if (prt.Total > 0)
            {
                l.Add(prt);
            }
            #endregion

            #region COUNTER GENERAL
            // General
            PrintersControl.SNMPControl.Counter utot = new PrintersControl.SNMPControl.Counter(CounterType.General);

            // General is summed from the local Copy and Print objects, including one that was left
            // out of the list because its total was 0.
            utot.Mono = gen.Mono + prt.Mono;
            utot.Color = gen.Color + prt.Color;

            // No new read happens here: Total is the sum of the mono and colour figures.
            if (conversionOK)
            {
                // conversionOK here still holds the result of the index 61 print read, and both
                // branches produce the same sum.
                utot.Total = utot.Mono + utot.Color;
            }
            else
            {
                utot.Total = utot.Mono + utot.Color;
            }

            // For example, Copy 1000 + 200 and Print 500 + 50 give a General total of 1750, which
            // is listed.
            if (utot.Total > 0)
            {
                l.Add(utot);
            }

            #endregion

            return l;
        }
    }
}
