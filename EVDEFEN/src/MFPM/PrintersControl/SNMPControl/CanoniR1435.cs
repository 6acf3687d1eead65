/*
 * Reads a monochrome Canon device's page count, identity strings and toner level over SNMP through
 * Snmp.ReadOID, using the IP address and community kept from the constructor. GetCountersList
 * first calls LoadModel and reads the counter only when the returned model string matches exactly,
 * so those two reads happen in that order on every call. Color and scan checks are constant false.
 * Supplies and alert status both come from one toner-level OID.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    namespace Devices.CanonModelRules
    {

        public class CanoniR1435 : IDeviceModel
        {
            private string IpAdress = "";
            private string Community = "";
            public CanoniR1435(string ip, string community, string model = "")
            {
                this.IpAdress = ip;
                this.Community = community;
            }


            /// <summary>
            /// Returns one General counter with Mono and Total set to the same read value, or an
            /// empty list.
            /// </summary>
            public List<Counter> GetCountersList()
            {
                List<Counter> listCounter = new List<Counter>();
                Counter c = new Counter(CounterType.General);

                int _total = 0;

                Counter scan = new Counter(CounterType.General);
                bool resultTotal = false;

                // The comparison is exact and case-sensitive. Any other model reply, including an
                // empty string from a failed read, skips the counter read entirely.
                if (LoadModel() == "Canon iR1435")
                {
                    resultTotal = int.TryParse(Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.1602.1.11.1.3.1.4.101"), out _total);
                }

                if (resultTotal)
                {
                    c.Mono = _total;
                    c.Total = _total;
                }

                // The counter is kept only when Mono is above zero. A reading of 15230 gives Mono
                // and Total 15230, while 0 gives an empty list.
                if (c.Mono > 0)
                    listCounter.Add(c);


                return listCounter;
            }

            public string GetFirmware()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.3.1");
                    // Takes the seventh semicolon-separated field and drops its "VER:" prefix;
                    // fewer fields throw, and the catch returns an empty string.
                    if (value.Trim() != "")
                        value = value.Split(new char[] { ';' })[6].Replace("VER:", "");

                }
                catch { return string.Empty; }
                return value;
            }

            public bool GetIsColor()
            {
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
            /// Returns false with both ref arguments untouched when the read throws or does not
            /// convert. Otherwise it returns true, reporting OK above zero and Error with "Toner
            /// acabou" at zero or below.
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


                // A Black supply is listed only when the level parses and is above zero; any other
                // reply gives an empty list.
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
            /// GetCountersList depends on the exact text returned here; a thrown read gives an
            /// empty string, which fails that check.
            /// </summary>
            public string LoadModel()
            {
                string value = "";
                try
                {
                    value = Snmp.ReadOID(this.IpAdress, this.Community, "1.3.6.1.4.1.1602.1.3.3.1.17.1.1.3.1");
                }
                catch { return string.Empty; }
                return value;
            }
        }
    }
}
