/*
 * Reads this Xerox model's supplies from the Printer-MIB supply table, walking indexes 1, 2, ...
 * until a description is blank or the read throws. For each entry it reads colorant index, type,
 * unit, capacity and level through a local helper that turns any failure into -999. It then
 * computes a rounded percentage, stores it in both Percent and Level, and maps the description to
 * a toner color by keyword. The parameterless overload serves the plain supply interface, and the
 * flag narrows the result to toner cartridges.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxVersaLinkC7030 : IXeroxSupplyBehaviorWithTonerFlag, IXeroxSupplyBehavior
    {
        private readonly string _ip;
        private readonly string _community;

        public XeroxVersaLinkC7030(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Supply> GetSuppliesList(bool onlyToner = false)
        {
            var list = new List<Supply>();

            const string OID_DESC = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            const string OID_COLORI = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            const string OID_TYPE = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            const string OID_UNIT = ".1.3.6.1.2.1.43.11.1.1.7.1.";
            const string OID_CAP = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            const string OID_LEVEL = ".1.3.6.1.2.1.43.11.1.1.9.1.";

            // Helper to safe-get int
            int SafeInt(Func<string> getter)
            {
                try
                {
                    string v = getter();
                    int parsed;
                    if (int.TryParse(v, out parsed)) return parsed;
                }
                catch { }
                // -999 marks an unread or non-numeric value. It fails both checks of the percent
                // formula, so such an entry ends with a percent of -1.
                return -999;
            }

            int index = 1;
            while (true)
            {
                string desc;
                try
                {
                    desc = Snmp.ReadOID(_ip, _community, OID_DESC + index);
                    if (string.IsNullOrWhiteSpace(desc)) break; // stop when no more
                }
                catch
                {
                    break; // stop on SNMP error
                }

                var descLower = (desc ?? string.Empty).ToLowerInvariant();

                var s = new Supply();
                // The color mapping uses the description lower-cased before these character
                // substitutions.
                s.Description = desc.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");

                try
                {
                    // These OIDs are standard Printer-MIB; read what we can
                    s.ColorantIndex = SafeInt(() => Snmp.ReadOID(_ip, _community, OID_COLORI + index));
                    s.Type = SafeInt(() => Snmp.ReadOID(_ip, _community, OID_TYPE + index));
                    s.Unit = SafeInt(() => Snmp.ReadOID(_ip, _community, OID_UNIT + index));

                    s.MaxCapacity = SafeInt(() => Snmp.ReadOID(_ip, _community, OID_CAP + index));
                    s.Level = SafeInt(() => Snmp.ReadOID(_ip, _community, OID_LEVEL + index));

                    // Compute percent if both cap and level are valid
                    s.Percent = (s.MaxCapacity > 0 && s.Level >= 0)
                        ? (int)Math.Round((double)s.Level / (double)s.MaxCapacity * 100.0)
                        : -1;
                    // Level is overwritten with the percent. For example, level 3600 of capacity
                    // 12000 gives 30 in both fields. Any negative level or non-positive capacity
                    // gives -1.
                    s.Level = s.Percent;

                    s.ColorantValue = MapColor(descLower);
                    s.DateTimeRead = DateTime.Now;
                }
                catch
                {
                    // Ignore per-OID errors; keep whatever we filled
                    s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.NaoIdentificado;
                }

                // Each entry is added even if its reads failed, so list position equals table
                // index minus one unless the filter below removes entries.
                list.Add(s);
                index++;
            }

            // Keeps entries whose description contains both "cartucho" and "toner" in any case.
            // For example, "Cartucho de toner preto" stays, while "Black Toner Cartridge" is
            // dropped.
            if (onlyToner)
            {
                list = list.FindAll(s =>
                    s.Description != null &&
                    s.Description.ToLower().Contains("cartucho") &&
                    s.Description.ToLower().Contains("toner"));
            }

            return list;
        }

        // Interface-required method
        public List<Supply> GetSuppliesList()
        {
            return GetSuppliesList(false);
        }

        /// <summary>
        /// Checks black, yellow, magenta and cyan in that order, in English or Portuguese. The
        /// first hit wins, so a description naming two colors gets the earlier one.
        /// </summary>
        private static EVDEFEN.Commons.Core.EnumsControl.Enum_TonerTypes MapColor(string descLower)
        {
            if (descLower.Contains("black") || descLower.Contains("preto"))
                return Commons.Core.EnumsControl.Enum_TonerTypes.Preto;
            if (descLower.Contains("yellow") || descLower.Contains("amarelo"))
                return Commons.Core.EnumsControl.Enum_TonerTypes.Amarelo;
            if (descLower.Contains("magenta"))
                return Commons.Core.EnumsControl.Enum_TonerTypes.Magenta;
            if (descLower.Contains("cyan") || descLower.Contains("ciano"))
                return Commons.Core.EnumsControl.Enum_TonerTypes.Ciano;
            return Commons.Core.EnumsControl.Enum_TonerTypes.NaoIdentificado;
        }
    }
}
