/*
 * Builds general, copy, print and scan counters for one device from SNMP, rejecting any reading
 * that fails to parse or is negative. The general counter takes total, mono and color from three
 * separate OIDs. Copy, print and scan read only mono and color parts and compute their totals as
 * the sum. Copy color adds two OIDs and print color adds three, so each total includes every
 * color-related reading. Counters with a total of zero or less are left out of the returned list.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType25 : IRicohCounterBehavior
    {
        private String _ipAddress;
        private bool _isColor;
        private String _community;

        public CounterType25(String ip, bool isColor, String snmpCommunity)
        {
            this._ipAddress = ip;
            this._isColor = isColor;
            this._community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> lstCounters = new List<Counter>();
            Int32 s = 0;
            Boolean v = false;
            Counter counterGeneral = new Counter(CounterType.General);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out s);
            // The s > -1 test treats a negative reply like a failed parse, so the field is not
            // assigned and keeps its initial value.
            if (v  && s > -1)
                counterGeneral.Total = s;
            // General mono and color are stored as read. Total is not recomputed from them, so the
            // three values may disagree.
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.22"), out s);
            if (v && s > -1)
                counterGeneral.Mono = s;
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.21"), out s);
            if (v && s > -1)
                counterGeneral.Color = s;
            if (counterGeneral.Total > 0)
            {
                lstCounters.Add(counterGeneral);
            }
            Counter counterCopy = new Counter(CounterType.Copy);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.57"), out s);
            if (v && s > -1)
            {
                counterCopy.Mono = s;
            }
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.56"), out s);
            if (v && s > -1)
            {
                counterCopy.Color = s;
            }
            // The second color reading is added on top of the first. For example, 300 and 45 give
            // a copy color of 345. If the first reading is rejected, the sum starts from the
            // Counter's initial Color.
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.59"), out s);
            if (v && s > -1)
            {
                counterCopy.Color = counterCopy.Color + s;
            }
            // The copy total is derived, not read. With mono 2,000 and color 345 it is 2,345.
            counterCopy.Total = counterCopy.Mono + counterCopy.Color;
            if (counterCopy.Total > 0)
            {
                lstCounters.Add(counterCopy);
            }
            Counter counterPrint = new Counter(CounterType.Print);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.61"), out s);
            if (v && s > -1)
            {
                counterPrint.Mono = s;
            }
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.60"), out s);
            if (v && s > -1)
            {
                counterPrint.Color = s;
            }
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.63"), out s);
            if (v && s > -1)
            {
                counterPrint.Color = counterPrint.Color + s;
            }
            // Print color accumulates three readings; for example, 500 + 20 + 10 gives 530. The
            // print total then adds mono to that.
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.62"), out s);
            if (v && s > -1)
            {
                counterPrint.Color = counterPrint.Color + s;
            }
            counterPrint.Total = counterPrint.Mono + counterPrint.Color;
            if (counterPrint.Total > 0)
            {
                lstCounters.Add(counterPrint);
            }
            Counter counterScan = new Counter(CounterType.Scan);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.75"), out s);
            if (v && s > -1)
            {
                counterScan.Mono = s;
            }
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.74"), out s);
            if (v && s > -1)
            {
                counterScan.Color = s;
            }
            // The scan total is the sum of its mono and color readings. When those sum to zero, no
            // scan entry is returned.
            counterScan.Total = counterScan.Color + counterScan.Mono;
            if (counterScan.Total > 0)
            {
                lstCounters.Add(counterScan);
            }
            return lstCounters;
        }
    }
}
