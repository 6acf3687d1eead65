using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.PantumModelsRules
{
    /// <summary>
    /// Rules of the Pantum mono printers (P2500W, and the models Pantum has no rule for): the page
    /// count of the Printer MIB and its supplies table (toner and drum).
    /// </summary>
    public class PantumP2500W : IPantumCounterBehavior, IPantumSupplyBehavior
    {
        protected string _ip, _community;

        public PantumP2500W(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        /// <summary>The general counter: prtMarkerLifeCount, all of it mono.</summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> list = new List<Counter>();
            int value;
            if (int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value))
            {
                Counter general = new Counter(CounterType.General);
                general.Total = value;
                general.Mono = value;
                list.Add(general);
            }
            return list;
        }

        /// <summary>
        /// The rows of prtMarkerSuppliesTable up to the first without a description; a row that
        /// does not name toner is the drum unit.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> list = new List<Supply>();
            for (int i = 1; i < 20; i++)
            {
                string description = Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.6.1." + i);
                if (description.Trim() == "") break;
                int max, level;
                Supply supply = new Supply();
                supply.Description = description;
                supply.MaxCapacity = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.8.1." + i), out max) ? max : -2;
                supply.Level = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.9.1." + i), out level) ? level : -2;
                if (supply.MaxCapacity != 0) supply.CalcStatusSupply();
                supply.ColorantValue = description.ToLower().IndexOf("toner") > -1 ? Enum_TonerTypes.Black : Enum_TonerTypes.Unknown;
                supply.Type = description.ToLower().IndexOf("toner") > -1 ? Enum_SupplyTypes.Toner : Enum_SupplyTypes.DrumUnit;
                supply.DateTimeRead = DateTime.Now;
                list.Add(supply);
            }
            return list;
        }
    }
}
