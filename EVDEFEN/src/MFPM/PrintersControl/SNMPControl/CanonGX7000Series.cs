/*
 * Reads one color printer model's counters, toner levels, identity strings and color flag over
 * SNMP, using the address and community string given to the constructor. Every method except the
 * scan flag makes its own reads with nothing cached, so methods can be called in any order and
 * each call costs network round trips. The identity getters catch exceptions and return an empty
 * string, counter reads fall back to 0, supply reads drop unreadable entries, and the status read
 * returns false when the level is not numeric.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    namespace Devices.CanonModelRules
    {

        /// <summary>
        /// Color model with a scan counter; trace must be non-null because every counter read
        /// writes to it.
        /// </summary>
        public class CanonGX7000Series : IDeviceModel
        {
            private string IpAdress = "";
            private string Community = "";
            private Trace trace = null;
            /// <summary>
            /// The model argument is not kept; the address and community string are passed
            /// unchanged to every read.
            /// </summary>
            public CanonGX7000Series(string ip, string community, Trace trace, string model = "")
            {
                this.IpAdress = ip;
                this.Community = community;
                this.trace = trace;
            }

            /// <summary>
            /// Always returns two counters, general first and scan second, even when every read
            /// fails, in which case all their values are 0.
            /// </summary>
            public List<Counter> GetCountersList()
            {
                List<Counter> listCounter = new List<Counter>();
                int _mono = 0;
                int _color = 0;
                int _scan = 0;
                int _scanTotal = 0;
                // The general counter gets mono, color and total; the scan counter gets only Mono
                // and Total, and its Color is never assigned here.
                Counter cGeneral = new Counter(CounterType.General);
                Counter cScan = new Counter(CounterType.Scan);
                bool resultMono = false;
                bool resultColor = false;
                bool resultScan = false;
                bool resultScanTotal = false;

                // Mono is read from entry 15 of the vendor counter table and color from entry 13.
                // A value above int.MaxValue fails to parse and is treated like a failed read, so
                // it gives 0.
                resultMono = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.11.2.1.1.3.15"), out _mono);
                trace.Write("resultMono = " + resultMono.ToString());

                resultColor = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.11.2.1.1.3.13"), out _color);
                trace.Write("resultColor = " + resultColor.ToString());

                // Both scan values come from the same OID, so scan mono and scan total normally
                // hold the same number.
                resultScan = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.11.2.1.1.3.31"), out _scan);
                trace.Write("resultScan = " + resultScan.ToString());

                resultScanTotal = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.11.2.1.1.3.31"), out _scanTotal);
                trace.Write("resultScan = " + resultScanTotal.ToString());

                // On a failed parse the part is set to 0, which is the same value TryParse has
                // already left in _mono, so both branches agree.
                if (!resultMono)
                {
                    cGeneral.Mono = 0;
                }
                else
                {
                    cGeneral.Mono = _mono;
                }
                if (!resultColor)
                {
                    cGeneral.Color = 0;
                }
                else
                {
                    cGeneral.Color = _color;
                }

                // The scan values are assigned without checking the parse result; a failed
                // TryParse has already set them to 0.
                cScan.Mono = _scan;
                cScan.Total = _scanTotal;
                // Total is mono plus color, e.g. 800 mono and 200 color give 1000.
                cGeneral.Total = cGeneral.Mono + cGeneral.Color;

                trace.Write("c.Mono = " + cGeneral.Mono.ToString());
                trace.Write("c.Color = " + cGeneral.Color.ToString());
                trace.Write("c.Total = " + cGeneral.Total.ToString());

                // The list count logged below is 2 on every call, since both counters are added
                // without any condition.
                listCounter.Add(cGeneral);
                listCounter.Add(cScan);
                trace.Write("listCounter = " + listCounter.Count.ToString());

                return listCounter;
            }

            /// <summary>
            /// Returns the seventh semicolon field of the firmware record without "VER:"; a short
            /// or unreadable record yields an empty string.
            /// </summary>
            public string GetFirmware()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.3.1");
                    // A reply of only whitespace is returned as it is, without splitting. A null
                    // reply throws on Trim, and the catch turns that into an empty string.
                    if (value.Trim() != "")
                        value = value.Split(new char[] { ';' })[6].Replace("VER:", "");

                }
                catch { return string.Empty; }
                return value;
            }

            /// <summary>
            /// Reports color when any of colorant entries 2 to 4 gives a non-empty answer.
            /// </summary>
            public bool GetIsColor()
            {
                // The three entries are read one after another. Entry 1 is never checked, so a
                // device that answers only on entry 1 counts as not color.
                string status1 = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.12.1.1.4.1.2");
                string status2 = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.12.1.1.4.1.3");
                string status3 = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.12.1.1.4.1.4");
                if ((status1 != "" || status2 != "") || status3 != "")
                    return true;
                else
                    return false;
            }

            /// <summary>
            /// Returns true without querying the device.
            /// </summary>
            public bool GetIsScan()
            {
                return true;
            }

            public string GetMacAdress()
            {
                string value = "";
                try
                {
                    // The vendor reply is returned exactly as ReadOID gives it, with no
                    // reformatting of the address text.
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
                    // The serial number is returned as read, and it is empty only when ReadOID
                    // returns empty or throws.
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
                }
                catch { return string.Empty; }
                return value;
            }

            /// <summary>
            /// Checks only the black toner entry; 0 or below means out of toner, and false means
            /// the value could not be read.
            /// </summary>
            public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
            {
                int nlevel = 0;
                try
                {
                    // This is the same black toner entry that GetSuppliesList reads.
                    // Convert.ToInt32 turns a null string into 0, so a null reply is reported as
                    // out of toner. Non-numeric text throws and ends in false.
                    nlevel = Convert.ToInt32(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.11.1.1.9.1.1"));
                }
                catch { return false; }

                // For example, a level of 35 gives OK, while 0 or a negative special value gives
                // the Error level with the fixed status text.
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

            /// <summary>
            /// Reads the four toner entries in the order black, cyan, magenta, yellow; each is
            /// added only when its level parses and is above 0, so an empty or partial list means
            /// empty or unreadable cartridges, not an error.
            /// </summary>
            public List<Supply> GetSuppliesList()
            {
                List<Supply> suppliesList = new List<Supply>();

                // One Supply is created for each color up front. Any Supply whose level is not
                // added is simply discarded when the method returns.
                Supply supplyBlack = new Supply();

                Supply supplyCyan = new Supply();

                Supply supplyMagenta = new Supply();

                Supply supplyYellow = new Supply();

                int blackTonerLevel = 0;

                int cyanTonerLevel = 0;

                int magentaTonerLevel = 0;

                int yellowTonerLevel = 0;

                // Black is entry 1 of the supply level table, and cyan, magenta and yellow are
                // read at entries 2, 3 and 4. The colors are correct only while the device numbers
                // its supplies in that order.
                bool resultBlack = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.11.1.1.9.1.1"), out blackTonerLevel);


                if (resultBlack)
                {
                    if (blackTonerLevel > 0)
                    {
                        supplyBlack.Description = "Black";
                        supplyBlack.Type = 6;
                        supplyBlack.ColorantValue = Enum_TonerTypes.Black;
                        // DateTime.Now is taken for each supply separately in local time, so
                        // entries from one call can carry slightly different timestamps.
                        supplyBlack.DateTimeRead = DateTime.Now;
                        // The raw level is stored as Percent without scaling it against any
                        // capacity value.
                        supplyBlack.Percent = blackTonerLevel;
                        suppliesList.Add(supplyBlack);
                    }

                }
                // Each color is read even when earlier reads failed, and a failed or zero read
                // drops only its own entry.
                bool resultCyan = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.11.1.1.9.1.2"), out cyanTonerLevel);

                if (resultCyan)
                {
                    if (cyanTonerLevel > 0)
                    {
                        supplyCyan.Description = "Cyan";
                        supplyCyan.Type = 6;
                        supplyCyan.ColorantValue = Enum_TonerTypes.Cyan;
                        supplyCyan.DateTimeRead = DateTime.Now;
                        supplyCyan.Percent = cyanTonerLevel;
                        suppliesList.Add(supplyCyan);
                    }

                }
                bool resultMagenta = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.11.1.1.9.1.3"), out magentaTonerLevel);

                if (resultMagenta)
                {
                    if (magentaTonerLevel > 0)
                    {
                        supplyMagenta.Description = "Magenta";
                        supplyMagenta.Type = 6;
                        supplyMagenta.ColorantValue = Enum_TonerTypes.Magenta;
                        supplyMagenta.DateTimeRead = DateTime.Now;
                        supplyMagenta.Percent = magentaTonerLevel;
                        suppliesList.Add(supplyMagenta);
                    }

                }
                bool resultYellow = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.11.1.1.9.1.4"), out yellowTonerLevel);

                if (resultYellow)
                {
                    if (yellowTonerLevel > 0)
                    {
                        supplyYellow.Description = "Yellow";
                        supplyYellow.Type = 6;
                        supplyYellow.ColorantValue = Enum_TonerTypes.Yellow;
                        supplyYellow.DateTimeRead = DateTime.Now;
                        supplyYellow.Percent = yellowTonerLevel;
                        suppliesList.Add(supplyYellow);
                    }

                }

                return suppliesList;
            }
            public string LoadModel()
            {
                string value = "";
                try
                {
                    // The model string comes from the Printer MIB general table and is returned
                    // unchanged, or empty when the read throws.
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.2.1.43.5.1.1.16.1");
                }
                catch { return string.Empty; }
                return value;
            }
        }
    }
}
