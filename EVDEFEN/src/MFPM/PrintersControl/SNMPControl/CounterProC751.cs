/*
 * Reads a General and a Print counter from one device over SNMP. General mono is not read
 * directly: it is derived as the lifetime total minus the colour reading. GetSeparatedCounter then
 * reports only the Print figures and overwrites the copy and scan arguments with 0.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterProC751 : IRicohCounterBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;

        public CounterProC751(string ip, bool isColor, string snmpCommunity)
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

            #region CONTADOR GERAL
            PrintersControl.SNMPControl.Counter gen = new PrintersControl.SNMPControl.Counter(CounterType.General);
            // .1.3.6.1.2.1.43.10.2.1.4.1.1 General
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out i);
            if (conversionOK) gen.Total = i;

            //Cor
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.11"), out i);
            if (conversionOK)
            {
                // With a colour reading, Mono is whatever is left of the total. For example, 5000
                // total and 1200 colour give 3800 mono.
                gen.Color = i;
                //Mono
                gen.Mono = gen.Total - gen.Color; 
            }
            else 
            {
                // Without a colour reading, the whole total is counted as mono.
                gen.Mono = gen.Total;     
            }

            // General and Print are added whatever their totals, so the list always has exactly
            // two entries.
            l.Add(gen);
            #endregion

            #region CONTADOR PRINT
            PrintersControl.SNMPControl.Counter prt = new PrintersControl.SNMPControl.Counter(CounterType.Print);
            //Mono
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.40"), out i);
            // Print mono is index 40, and the 1-, 2- and 3-colour readings at indices 39, 41 and
            // 42 are summed into Color.
            if (conversionOK) prt.Mono = i;

            //1 cor
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.39"), out i);
            if (conversionOK)
            {
                prt.Color = i;
            }

            //2 cores
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.41"), out i); 
            if (conversionOK)
            {
                prt.Color += i;
            }

            //3 cores
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.42"), out i);
            if (conversionOK)
            {
                prt.Color += i;
            }

            prt.Total = prt.Mono + prt.Color;

            l.Add(prt);
            #endregion
            
            return l;
        }

        /// <summary>
        /// Adds the Print counter's Mono and Color onto the caller's print values, and then stops
        /// at that entry.
        /// </summary>
        public void GetSeparatedCounter(ref int contPrintPB, ref int contPrintCOR, ref int contCopyPB, ref int contCopyCOR, ref int contScanPB, ref int contScanCOR)
        {
            List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter> counters = new List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter>();
            counters = GetCountersList();

            foreach (EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter c in counters)
            {
                if (c.Type == EVDEFEN.MFPM.PrintersControl.SNMPControl.CounterType.Print)
                {
                    contPrintPB = contPrintPB + c.Mono;
                    contPrintCOR = contPrintCOR + c.Color;
                    break;
                }

            }

            // Unlike the print values, these four are assigned rather than added, so any value the
            // caller passes in is discarded.
            contCopyPB = 0;
            contCopyCOR = 0;
            contScanPB = 0;
            contScanCOR = 0;
        }

    }
}
