/*
 * Reads page counters from a printer over SNMP and returns them as a list of Counter objects, one
 * per counter group. The constructor stores the address and community that every read in
 * GetCountersList uses. Each group is read in its own try block, so an exception while reading or
 * converting one group drops only that group. A group is added only when its total is above zero.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class LexmarkX560n : ILexmarkCounterBehavior
    {
        string _ipAddress;
        string _snmpCommunity;

        public LexmarkX560n(string ipAddress, string snmpCommunity)
        {
            _ipAddress = ipAddress;
            _snmpCommunity = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();

            //Get Total Counters
            Counter c = new Counter(CounterType.General);
            try
            {
                c.Total = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _snmpCommunity, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.1"));
                c.Mono = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _snmpCommunity, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.34"));
                // Color is derived rather than read: a Total of 1000 with Mono 700 gives Color
                // 300.
                c.Color = c.Total - c.Mono;

                // A zero or negative total leaves the group out of the list.
                if (c.Total > 0)
                    countersList.Add(c);
            }
            catch
            {
            }

            //Get Print Counters
            c = new Counter(CounterType.Print);
            try
            {
                c.Mono = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _snmpCommunity, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.7"));
                c.Color = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _snmpCommunity, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.29"));
                // Here the total is built from the two parts, for example Mono 200 and Color 50
                // give Total 250.
                c.Total = c.Color + c.Mono;

                if (c.Total > 0)
                    countersList.Add(c);
            }
            catch
            {
            }

            //Get Fax Counters
            c = new Counter(CounterType.FaxReceived);
            try
            {
                // This group sets only Total; Mono and Color keep whatever values the Counter
                // constructor gives them.
                c.Total = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _snmpCommunity, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.71"));

                if (c.Total > 0)
                    countersList.Add(c);
            }
            catch
            {
            }

            //Get Copy Counters
            c = new Counter(CounterType.Copy);
            try
            {
                c.Color = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _snmpCommunity, ".1.3.6.1.4.1.253.8.53.13.2.1.6.103.20.25"));
                c.Mono = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _snmpCommunity, ".1.3.6.1.4.1.253.8.53.13.2.1.6.103.20.3"));
                c.Total = c.Color + c.Mono;

                if (c.Total > 0)
                    countersList.Add(c);
            }
            catch
            {
            }

            //Get Scan Counters
            c = new Counter(CounterType.Scan);
            try
            {
                int faxSend = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _snmpCommunity, ".1.3.6.1.4.1.253.8.53.13.2.1.6.102.20.11"));
                int scanSend = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _snmpCommunity, ".1.3.6.1.4.1.253.8.53.13.2.1.6.102.20.12"));
                // Two separate reads are summed into one Scan total, for example 5 and 12 give 17.
                c.Total = faxSend + scanSend;

                if (c.Total > 0)
                    countersList.Add(c);
            }
            catch
            {
            }

            // The list may be empty if every group failed or reported no pages.
            return countersList;
        }
    }
}
