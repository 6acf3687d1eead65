/*
 * Reads counters, identity strings and a single toner level from a Canon device over SNMP. Each
 * read is a Snmp.ReadOID call with the IP address and community kept from the constructor. Every
 * method issues its own reads, so the methods can be called in any order, and they share no state
 * besides those two strings and the trace. Counters come from two vendor-branch OIDs and are
 * summed. Supplies and the alert status both come from the same toner-level OID, so they agree on
 * whether that level is above zero.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    namespace Devices.CanonModelRules
    {

        public class CanonGX6000series : IDeviceModel
        {
            private string IpAdress = "";
            private string Community = "";
            /// <summary>
            /// GetCountersList writes to this without a null check, so the constructor needs a
            /// non-null Trace.
            /// </summary>
            private Trace trace = null;
            public CanonGX6000series(string ip, string community, Trace trace, string model = "")
            {
                this.IpAdress = ip;
                this.Community = community;
                this.trace = trace;
            }

            /// <summary>
            /// Always returns a list holding exactly one General counter. Mono and color are read
            /// from two OIDs, and a value that does not parse as an int counts as 0 instead of
            /// dropping the counter.
            /// </summary>
            public List<Counter> GetCountersList()
            {
                List<Counter> listCounter = new List<Counter>();
                Counter c = new Counter(CounterType.General);
                int _mono = 0;
                int _color = 0;

                Counter scan = new Counter(CounterType.General);
                bool resultMono = false;
                bool resultColor = false;

                resultMono = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.11.2.1.1.3.5"), out _mono);
                trace.Write("resultMono = " + resultMono.ToString());

                resultColor = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.11.2.1.1.3.13"), out _color);
                trace.Write("resultColor = " + resultColor.ToString());

                if (!resultMono)
                {
                    c.Mono = 0;
                }
                else
                {
                    c.Mono = _mono;
                }
                if (!resultColor)
                {
                    c.Color = 0;
                }
                else
                {
                    c.Color = _color;
                }
                // Total is derived rather than read: for mono 1200 and color 300 it becomes 1500.
                // If both reads fail it is 0, and the counter is still added.
                c.Total = c.Mono + c.Color;
                trace.Write("c.Total = " + c.Total.ToString());
                listCounter.Add(c);



                return listCounter;
            }

            public string GetFirmware()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.3.1");
                    // The reply is treated as a semicolon-separated list whose seventh field
                    // (index 6) holds the version behind a "VER:" prefix, so a seventh field
                    // "VER:1.02" yields "1.02". A reply with fewer than seven fields throws
                    // IndexOutOfRangeException, which the catch turns into an empty string.
                    if (value.Trim() != "")
                        value = value.Split(new char[] { ';' })[6].Replace("VER:", "");

                }
                catch { return string.Empty; }
                return value;
            }

            public bool GetIsColor()
            {
                string status1 = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.12.1.1.4.1.2");
                string status2 = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.12.1.1.4.1.3");
                string status3 = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.12.1.1.4.1.4");
                // The device counts as color when any of the three OIDs returns a non-empty
                // string; only three empty replies give false.
                if ((status1 != "" || status2 != "") || status3 != "")
                    return true;
                else
                    return false;
            }

            public bool GetIsScan()
            {
                return false;
            }

            public string GetMacAdress()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.3.1.13.0");
                }
                catch { return string.Empty; }
                return value;
            }

            public string GetSerialNumber()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
                }
                catch { return string.Empty; }
                return value;
            }

            /// <summary>
            /// Returns false, leaving both ref arguments untouched, when the read throws or its
            /// text does not convert to an int. Otherwise it returns true, with OK for a level
            /// above zero and Error with "Toner acabou" for zero or below.
            /// </summary>
            public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
            {
                int nlevel = 0;
                try
                {
                    nlevel = Convert.ToInt32(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.11.1.1.9.1.1"));
                }
                catch { return false; }

                if (nlevel > 0)
                {
                    status = "OK";
                    nivel = Enum_AlertsLevels.Ok;
                }
                else
                {
                    status = "Toner acabou";
                    nivel = Enum_AlertsLevels.Error;
                }

                return true;
            }

            public List<Supply> GetSuppliesList()
            {
                List<Supply> suppliesList = new List<Supply>();

                Supply supplyBlack = new Supply();

                int blackTonerLevel = 0;

                bool resultBlack = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.11.1.1.9.1.1"), out blackTonerLevel);


                // Only a parsed level above zero produces an entry, so the list is empty for 0, a
                // negative value or an unparsable reply. A level of 40 gives one Black supply at
                // 40 percent.
                if (resultBlack)
                {
                    if (blackTonerLevel > 0)
                    {
                        supplyBlack.Description = "Black";
                        supplyBlack.Type = 6;
                        supplyBlack.ColorantValue = Enum_TonerTypes.Black;
                        supplyBlack.DateTimeRead = DateTime.Now;
                        supplyBlack.Percent = blackTonerLevel;
                        suppliesList.Add(supplyBlack);
                    }

                }

                return suppliesList;
            }

            public string LoadModel()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.5.1.1.16.1");
                }
                catch { return string.Empty; }
                return value;
            }
        }
    }
}
