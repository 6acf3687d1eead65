/*
 * Reads page counters from one device over SNMP and returns them as a list of Counter objects for
 * Print, Copy, FaxReceived and General. Each reading is fetched with Snmp.ReadOID and parsed with
 * Int32.TryParse. A reading that does not parse leaves that field untouched. General is not read
 * from the device: it is summed locally from the other three objects.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterMPC2503 : IRicohCounterBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;

        public CounterMPC2503(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<PrintersControl.SNMPControl.Counter> GetCountersList()
        {
            List<Counter> l = new List<Counter>();
            // i is reused for every reading and is only copied into a counter when its TryParse
            // succeeded.
            int i = 0;
            bool conversionOK;

            #region COUNTER PRINT

            // Print
            PrintersControl.SNMPControl.Counter prt = new PrintersControl.SNMPControl.Counter(CounterType.Print);

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9 Print#2 - mono
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out i);
            if (conversionOK) prt.Mono = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.10 Print#1 - 2 colores
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.10"), out i);
            if (conversionOK) prt.Color = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.11 Print#3 - 1 color
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.11"), out i);
            // The += adds the 1-colour reading onto the 2-colour value already stored. For
            // example, 120 and 30 give Color 150.
            if (conversionOK) prt.Color += i;

            prt.Total = prt.Mono + prt.Color;

            // A counter whose total is 0 is left out of the list, so callers cannot count on a
            // Print entry being present.
            if (prt.Total > 0)
            {
                l.Add(prt);
            }
            #endregion

            #region COUNTER COPY
            // Copy
            PrintersControl.SNMPControl.Counter cpy = new PrintersControl.SNMPControl.Counter(CounterType.Copy);

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.61 Copy#2 - mono
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.61"), out i);
            if (conversionOK) cpy.Mono = i;

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.60 Copy#3 - 1 color
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.60"), out i);
            // Copy takes one colour reading, index 60, and no further colour readings are added to
            // it.
            if (conversionOK) cpy.Color = i;

            cpy.Total = cpy.Mono + cpy.Color;

            if (cpy.Total > 0)
            {
                l.Add(cpy);
            }
            #endregion

            #region COUNTER FAX
            // Fax
            PrintersControl.SNMPControl.Counter fax = new PrintersControl.SNMPControl.Counter(CounterType.FaxReceived);

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.6
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.6"), out i);
            // Only Mono is read for fax. Color is never assigned in this method.
            if (conversionOK) fax.Mono = i;

            // Total is computed the same way as for Print and Copy, even though no fax colour
            // value is read.
            fax.Total = fax.Mono + fax.Color;

            if (fax.Total > 0)
            {
                l.Add(fax);
            }
            #endregion

            #region COUNTER GENERAL
            // General
            PrintersControl.SNMPControl.Counter utot = new PrintersControl.SNMPControl.Counter(CounterType.General);
            // prt + cpy + fax

            utot.Mono = cpy.Mono + prt.Mono + fax.Mono;
            // The sums use all three local objects, including any that were left out of the list.
            // Those were skipped because their Mono + Color came to 0.
            utot.Color = cpy.Color + prt.Color + fax.Color;
            utot.Total = utot.Mono + utot.Color;

            if (utot.Total > 0)
            {
                l.Add(utot);
            }
            #endregion

            // The list is empty when every total came out as 0, for example when no reading
            // parsed.
            return l;
        }
    }
}
