/*
 * Reads two supplies from a printer over SNMP at fixed addresses and returns them as Supply
 * objects. The first is tagged black and the second gets the invalid colorant tag. Each entry is
 * built in its own try block with an empty catch, so a failed read or a non-numeric reply drops
 * only that entry, and the list can hold two, one or no items. The first entry keeps its raw level
 * as the percentage, while the second passes in-range readings to CalcStatusSupply.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    internal class b430 : IOkidataSuppliesBehavior
    {

        /// <summary>
        /// Device address and SNMP community, set by the constructor and passed to every ReadOID
        /// call.
        /// </summary>
        string _ip, _community;

        public b430(string ip, string community)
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
                // This is plain text replacement, so any literal question mark in the device's
                // text also becomes ç.
                _TempSupply.Description = _TempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Black;
                _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.110.1"));
                _TempSupply.Unit = 7;
                _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.3.1"));
                _TempSupply.Type = 3;

                // Out of range means above capacity or negative. Type was set to 3 just above, so
                // only a description containing "waste" in any case gives -2. For example, level
                // 3000 against capacity 2500 gives 0.
                if ((_TempSupply.Level > _TempSupply.MaxCapacity) || (_TempSupply.Level < 0))
                {
                    if ((_TempSupply.Type == 4) || (_TempSupply.Description.ToLower().IndexOf("waste") > -1))
                        _TempSupply.Percent = -2;
                    else
                        _TempSupply.Percent = 0;
                }
                else
                {
                    // The level is copied as the percentage with no division by capacity: level 60
                    // with capacity 2500 stores 60.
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
                _TempSupply.Description = Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.6.1.2");
                _TempSupply.Description = _TempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Invalid;
                _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.4.1"));
                _TempSupply.Unit = 7;
                _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.3.1"));
                _TempSupply.Type = 9;

                // A level of -1, -2 or -3 is passed through unchanged as the percentage; any other
                // negative or over-capacity level becomes 0.
                if ((_TempSupply.Level > _TempSupply.MaxCapacity) || (_TempSupply.Level < 0))
                {
                    if ((_TempSupply.Level == -1) || (_TempSupply.Level == -2) || _TempSupply.Level == -3)
                        _TempSupply.Percent = _TempSupply.Level;
                    else
                        _TempSupply.Percent = 0;
                }
                else
                {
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
