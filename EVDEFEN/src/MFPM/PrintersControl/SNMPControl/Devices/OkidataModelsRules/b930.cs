/*
 * Reads two supplies over SNMP into Supply objects: a black entry described by the device and an
 * entry with the fixed label "Drum". Both entries are built in separate try blocks with empty
 * catches, so a failed read or non-numeric reply drops only that entry. Each entry stores its raw
 * level as the percentage when it lies between 0 and capacity, and stores 0 otherwise.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    internal class b930 : IOkidataSuppliesBehavior
    {

        /// <summary>
        /// Address and community passed to every ReadOID call.
        /// </summary>
        string _ip, _community;

        public b930(string ip, string community)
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
                _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.100.1"));
                _TempSupply.Unit = 7;
                _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.3.1"));
                _TempSupply.Type = 3;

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
                // Fixed label rather than a device read. The replacement chain below finds none of
                // its characters in it, so the label stays as it is.
                _TempSupply.Description = "Drum";
                _TempSupply.Description = _TempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Invalid;
                _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.4.1"));
                // This entry uses unit code 19, while the black entry uses 7.
                _TempSupply.Unit = 19;
                _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.4.1"));
                _TempSupply.Type = 9;

                // For example, level 80 against capacity 100 stores 80, while -1 or 120 store 0.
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

            return _SuppliesList;
        }

    }
}
