/*
 * Reads counters, identity strings and a toner level from a Canon device over SNMP. Each
 * Snmp.ReadOID call uses the IP address and community stored by the constructor. Counters come
 * from two vendor-branch OIDs whose parsed values are summed into one General counter, with each
 * step written to the trace. Supply and alert-status reads both use the same toner-level OID, so a
 * level above zero yields both a Black supply and an OK status. The scan check always reports
 * false.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    namespace Devices.CanonModelRules
    {

        public class CanonLBP1127C : IDeviceModel
        {
            private string IpAdress = "";
            private string Community = "";
            /// <summary>
            /// GetCountersList writes to this unguarded, so the Trace passed in must not be null.
            /// </summary>
            private Trace trace = null;
            public CanonLBP1127C(string ip, string community, Trace trace, string model = "")
            {
                this.IpAdress = ip;
                this.Community = community;
                this.trace = trace;
            }

            /// <summary>
            /// Returns exactly one General counter whatever the reads give; a reply that does not
            /// parse as an int counts as 0.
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

                resultMono = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.11.1.3.1.4.108"), out _mono);
                trace.Write("resultMono = " + resultMono.ToString());

                resultColor = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.11.1.3.1.4.322"), out _color);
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
                // Total is the sum of the two parsed values, so mono 800 and color 0 give total
                // 800.
                c.Total = c.Mono + c.Color;

                trace.Write("c.Mono = " + c.Mono.ToString());
                trace.Write("c.Color = " + c.Color.ToString());
                trace.Write("c.Total = " + c.Total.ToString());
                listCounter.Add(c);
                // The traced count is always 1, as only the single counter is added.
                trace.Write("listCounter = " + listCounter.Count.ToString());

                return listCounter;
            }

            public string GetFirmware()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.3.1");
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
                // Returns true when at least one of the three OID reads is a non-empty string.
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
            /// Returns false without setting the ref arguments when the read throws or does not
            /// convert. Otherwise it returns true, with OK above zero and Error plus "Toner acabou"
            /// at zero or below.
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


                // A Black supply is added only for a parsed level above zero. Otherwise the list
                // is empty, so a level of 0 returns no supplies.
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
            /// <summary>
            /// Returns the raw reply for the model OID, or an empty string if the read throws.
            /// </summary>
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
