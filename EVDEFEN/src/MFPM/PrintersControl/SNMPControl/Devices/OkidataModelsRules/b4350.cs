/*
 * Reads two supplies over SNMP at fixed addresses and returns them as Supply objects, the first
 * tagged black and the second with the invalid colorant tag. The first entry's capacity comes from
 * row 1 of the standard supplies capacity column, and its level comes from the vendor-specific
 * subtree. Each entry sits in its own try block with an empty catch, so one failed read or
 * non-numeric reply removes only that entry from the result.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    internal class b4350 : IOkidataSuppliesBehavior
    {

        /// <summary>
        /// Address and community used for every SNMP read by GetSuppliesList.
        /// </summary>
        string _ip, _community;

        public b4350(string ip, string community)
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
                _TempSupply.Description = Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.6.1.1");
                _TempSupply.Description = _TempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Black;
                // Capacity and description come from the same standard row, so both describe
                // supply 1 as the device lists it.
                _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.8.1.1"));
                _TempSupply.Unit = 7;
                _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.3.1"));
                _TempSupply.Type = 3;

                // Type is fixed at 3 just above, so the -2 result depends only on "waste"
                // appearing in the description. Any other out-of-range level, such as -1 or one
                // above capacity, stores 0.
                if ((_TempSupply.Level > _TempSupply.MaxCapacity) || (_TempSupply.Level < 0))
                {
                    if ((_TempSupply.Type == 4) || (_TempSupply.Description.ToLower().IndexOf("waste") > -1))
                        _TempSupply.Percent = -2;
                    else
                        _TempSupply.Percent = 0;
                }
                else
                {
                    // The raw level becomes the percentage, with no scaling by capacity.
                    _TempSupply.Percent = _TempSupply.Level;
                }
                _TempSupply.DateTimeRead = DateTime.Now;
                _SuppliesList.Add(_TempSupply);
            }
            catch
            {
            }

            // A fresh object, so values from a first entry that failed partway are not carried
            // into the second.
            _TempSupply = new Supply();

            try
            {
                _TempSupply.Description = Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.6.1.2");
                _TempSupply.Description = _TempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Invalid;
                _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.4.1"));
                _TempSupply.Unit = 7;
                _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.3.1"));
                _TempSupply.Type = 9;

                // -1, -2 and -3 are copied to the percentage as they are; any other negative or
                // over-capacity level gives 0.
                if ((_TempSupply.Level > _TempSupply.MaxCapacity) || (_TempSupply.Level < 0))
                {
                    if ((_TempSupply.Level == -1) || (_TempSupply.Level == -2) || _TempSupply.Level == -3)
                        _TempSupply.Percent = _TempSupply.Level;
                    else
                        _TempSupply.Percent = 0;
                }
                else
                {
                    // Only levels from 0 to capacity are handed to CalcStatusSupply, with capacity
                    // and level passed explicitly.
                    _TempSupply.CalcStatusSupply(_TempSupply.MaxCapacity, _TempSupply.Level, false);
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
