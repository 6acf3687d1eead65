/*
 * Provides counters and supplies for a Xerox model treated as mono-only. Both counters are built
 * from one Printer-MIB life count, with every page counted as mono and color set to zero. Supplies
 * are found by reading Printer-MIB supply descriptions at indexes 1, 2, ... until one comes back
 * empty or the read throws. Only entries whose description contains "black" then get colorant,
 * fixed capacity, unit and type, level and read time; the others keep only their description.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxPhaser3160 : IXeroxCounterBehavior, IXeroxSupplyBehavior
    {
        private string _ip = "";
        private string _community = "";

        public XeroxPhaser3160(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> listCounters = new List<Counter>();
            int valorContador = 0;
            bool parse = false;

            Counter generalCounter = new Counter(CounterType.General);
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out valorContador);
            if (parse)
            {
                generalCounter.Total = valorContador;
                generalCounter.Mono = valorContador;
                generalCounter.Color = 0;
            }
            if (generalCounter.Total > 0)
            {
                listCounters.Add(generalCounter);
            }

            Counter printCounter = new Counter(CounterType.Print);
            // Reuses the parse result and value from the life count read, so the print counter
            // always equals the general counter and both appear or vanish together.
            if (parse)
            {
                printCounter.Total = valorContador;
                printCounter.Mono = valorContador;
                printCounter.Color = 0;
            }
            if (printCounter.Total > 0)
            {
                listCounters.Add(printCounter);
            }

            return listCounters;
        }

        public List<Supply> GetSuppliesList()
        {
            List<Supply> supplies = new List<Supply>();
            string oid = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int cont = 1;
            while (true)
            {
                Supply newSupply = new Supply();
                try
                {
                    newSupply.Description = Snmp.ReadOID(this._ip, this._community, oid + cont.ToString());
                    // Applies the same three character substitutions as the VersaLink rule.
                    newSupply.Description = newSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch (Exception)
                {
                    break;
                }

                // An empty description ends the walk. A null one would already have thrown at
                // Replace and ended it through the catch.
                if (newSupply.Description.Length == 0)
                {
                    break;
                }

                supplies.Add(newSupply);
                cont++;
            }

            for (int i = 0; i < supplies.Count; i++)
            {
                Supply supply = supplies[i];
                try
                {
                    if (supply.Description.ToLower().Contains("black"))
                    {
                        supplies[i].ColorantValue = Enum_TonerTypes.Preto;
                        // Capacity, unit and type are constants, not device reads. Level comes
                        // from a vendor OID and is copied into Percent unchanged.
                        supplies[i].MaxCapacity = 3000;
                        supplies[i].Unit = 19;
                        supplies[i].Type = 3;
                        supplies[i].Level = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.236.11.5.1.1.9.14.0"));
                        supplies[i].Percent = supplies[i].Level;
                        supplies[i].ColorantIndex = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.3.1.1"));
                        supplies[i].DateTimeRead = System.DateTime.Now;
                    }
                }
                catch (Exception)
                {
                    // The entry stays in the list. Fields assigned before the failing read keep
                    // their values, and only ColorantValue is overwritten. supply and supplies[i]
                    // refer to the same object.
                    supply.ColorantValue = Enum_TonerTypes.NaoIdentificado;
                }
            }

            return supplies;
        }
    }
}
