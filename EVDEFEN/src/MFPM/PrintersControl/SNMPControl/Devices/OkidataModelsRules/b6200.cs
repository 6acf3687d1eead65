/*
 * Reads two supplies over SNMP at fixed rows of the standard supplies table, rows 12 and 25, and
 * returns them as Supply objects with type codes 15 and 21. The first entry gets the invalid
 * colorant tag and the second is tagged black. Each entry is filled inside its own try block with
 * an empty catch, so a failure removes only that entry. Both entries store the raw level as the
 * percentage when it is in range.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    internal class b6200 : IOkidataSuppliesBehavior
    {

        /// <summary>
        /// Address and community used by every SNMP read in GetSuppliesList.
        /// </summary>
        string _ip, _community;

        public b6200(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Supply> GetSuppliesList()
        {
            List<Supply> _SuppliesList = new List<Supply>();
            Supply _TempSupply = new Supply();

            try
            {
                // Description and capacity come from standard row 12, while the level comes from a
                // vendor-specific address instead.
                _TempSupply.Description = Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.6.1.12");
                _TempSupply.Description = _TempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Invalid;
                _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.8.1.12"));
                _TempSupply.Unit = 7;
                _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.4.1"));
                _TempSupply.Type = 15;

                // Any level above capacity or below zero stores 0 for this entry.
                if ((_TempSupply.Level > _TempSupply.MaxCapacity) || (_TempSupply.Level < 0))
                {
                    _TempSupply.Percent = 0;
                }
                else
                {
                    _TempSupply.Percent = _TempSupply.Level;
                }
                _TempSupply.DateTimeRead = DateTime.Now;
                _SuppliesList.Add(_TempSupply);
            }
            catch
            {
            }

            _TempSupply = new Supply();

            try
            {
                // Row 25 holds the black entry; its level, like the first entry's, is read from
                // the vendor-specific subtree.
                _TempSupply.Description = Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.6.1.25");
                _TempSupply.Description = _TempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Black;
                _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.8.1.25"));
                _TempSupply.Unit = 7;
                _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.3.1"));
                _TempSupply.Type = 21;

                // Here -1, -2 and -3 are passed through as the percentage, and other out-of-range
                // levels store 0.
                if ((_TempSupply.Level > _TempSupply.MaxCapacity) || (_TempSupply.Level < 0))
                {
                    if ((_TempSupply.Level == -1) || (_TempSupply.Level == -2) || _TempSupply.Level == -3)
                        _TempSupply.Percent = _TempSupply.Level;
                    else
                        _TempSupply.Percent = 0;
                }
                else
                {
                    // In-range levels are copied as the percentage and are not passed to
                    // CalcStatusSupply.
                    _TempSupply.Percent = _TempSupply.Level;
                }


                _TempSupply.DateTimeRead = DateTime.Now;
                _SuppliesList.Add(_TempSupply);
            }
            catch
            {
            }

            return _SuppliesList;
        }

    }
}
