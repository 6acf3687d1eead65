using System;
using System.Collections.Generic;
using System.Xml;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// Readings the HP model rules share: counters from the Printer MIB and the HP MIB, the
    /// supplies of the Printer MIB table, and the printer status of its LEDM page
    /// (/DevMgmt/ProductStatusDyn.xml) turned into text and level by a model's code tables.
    /// </summary>
    internal static class HPReadings
    {
        internal const string TotalPages = ".1.3.6.1.2.1.43.10.2.1.4.1.1";
        internal const string ColorPages = ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.2.7.0";
        internal const string DuplexPages = ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.2.22.0";
        internal const string CopyPages = ".1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.63.0";
        internal const string ScanPages = ".1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.21.0";
        internal const string FaxReceivedPages = ".1.3.6.1.4.1.11.2.3.9.4.2.1.3.7.1.32.0";
        internal const string FaxSentPages = ".1.3.6.1.4.1.11.2.3.9.4.2.1.3.7.1.36.0";

        /// <summary>
        /// The general counter, kept when above zero. With readColor the HP colour page count is
        /// read and Mono is what remains, e.g. 1200 pages of which 300 colour give 900 mono.
        /// </summary>
        internal static void AddGeneral(List<Counter> list, string ip, string community, bool readColor)
        {
            int value;
            Counter general = new Counter(CounterType.General);
            if (!int.TryParse(Snmp.ReadOID(ip, community, TotalPages), out value)) return;
            general.Total = value;
            general.Mono = value;
            if (readColor && int.TryParse(Snmp.ReadOID(ip, community, ColorPages), out value))
            {
                general.Color = value;
                general.Mono = general.Total - general.Color;
            }
            if (general.Total > 0) list.Add(general);
        }

        /// <summary>A counter read from one OID, kept when above zero; printed pages count as mono.</summary>
        internal static void Add(List<Counter> list, string ip, string community, CounterType type, string oid, bool printed)
        {
            int value;
            if (!int.TryParse(Snmp.ReadOID(ip, community, oid), out value) || value <= 0) return;
            Counter counter = new Counter(type);
            counter.Total = value;
            if (printed) counter.Mono = value;
            list.Add(counter);
        }

        /// <summary>
        /// The rows 1, 2, … of the Printer MIB supplies table up to the first empty description,
        /// with the colour from the colorant table (or else the description) and the percent left.
        /// </summary>
        internal static List<Supply> GetSuppliesList(string ip, string community)
        {
            const string table = ".1.3.6.1.2.1.43.11.1.1.";
            List<Supply> supplies = new List<Supply>();
            for (int i = 1; i <= 16; i++)
            {
                string description = Snmp.ReadOID(ip, community, table + "6.1." + i);
                if (string.IsNullOrEmpty(description)) break;
                Supply supply = new Supply();
                supply.Description = description;
                supply.ColorantIndex = ReadInt(ip, community, table + "3.1." + i, 0);
                supply.Type = ReadInt(ip, community, table + "5.1." + i, 2);
                supply.Unit = ReadInt(ip, community, table + "7.1." + i, 0);
                supply.MaxCapacity = ReadInt(ip, community, table + "8.1." + i, -999);
                supply.Level = ReadInt(ip, community, table + "9.1." + i, -999);
                string color = (supply.ColorantIndex > 0 ? Snmp.ReadOID(ip, community, ".1.3.6.1.2.1.43.12.1.1.4.1." + supply.ColorantIndex) : "") + " " + description;
                color = color.ToLower();
                if (color.Contains("black")) supply.ColorantValue = Enum_TonerTypes.Black;
                else if (color.Contains("cyan")) supply.ColorantValue = Enum_TonerTypes.Cyan;
                else if (color.Contains("magenta")) supply.ColorantValue = Enum_TonerTypes.Magenta;
                else if (color.Contains("yellow")) supply.ColorantValue = Enum_TonerTypes.Yellow;
                // Unit 19 (percent) gives the level as the percent already.
                if (supply.Unit == 19) supply.Percent = supply.Level;
                else if (supply.MaxCapacity != 0) supply.CalcStatusSupply();
                supply.DateTimeRead = DateTime.Now;
                supplies.Add(supply);
            }
            return supplies;
        }

        /// <summary>
        /// Reads the status and alerts of the printer's LEDM page. Each entry's text is the model's
        /// message for its StringId (or else its category) and its level the model's level for that
        /// code (or else the category, or else Information); a cartridge alert names its colour.
        /// nivel becomes the most severe level and status the texts joined by "; ". When the page
        /// cannot be read, nivel and status are left as they came.
        /// </summary>
        internal static List<StatusToner> GetStatus(string ip, Dictionary<string, string> codigoId, Dictionary<string, Enum_AlertsLevels> geralNivel, Trace trace, ref Enum_AlertsLevels nivel, ref string status)
        {
            List<StatusToner> entries = new List<StatusToner>();
            XmlDocument page = new XmlDocument();
            try
            {
                page.Load("http://" + ip + "/DevMgmt/ProductStatusDyn.xml");
            }
            catch (Exception e)
            {
                if (trace != null) trace.Write("Status LEDM de " + ip + " não lido: " + e.Message);
                return entries;
            }
            foreach (XmlNode node in page.SelectNodes("//*[local-name()='Status' or local-name()='Alert']"))
            {
                string category = Text(node, "StatusCategory") ?? Text(node, "ProductStatusAlertID") ?? "";
                string code = Text(node, "StringId") ?? "";
                string color = Text(node, "AlertDetailsMarkerColor");
                StatusToner entry = new StatusToner();
                entry.Tipo = color == null ? StatusToner.TipoStatus.Geral : StatusToner.TipoStatus.Cartucho;
                entry.StringId = code;
                entry.DetalhesAlerta = color;
                string message;
                entry.MensagemStatus = codigoId.TryGetValue(code, out message) ? message : category;
                Enum_AlertsLevels level;
                if (!geralNivel.TryGetValue(code, out level) && !geralNivel.TryGetValue(category, out level))
                    level = Enum_AlertsLevels.Information;
                entry.NivelAlerta = level;
                entries.Add(entry);
            }
            if (entries.Count == 0) return entries;
            StatusToner worst = entries[0];
            List<string> texts = new List<string>();
            foreach (StatusToner entry in entries)
            {
                if (Rank(entry.NivelAlerta) > Rank(worst.NivelAlerta)) worst = entry;
                texts.Add(entry.DetalhesAlerta == null ? entry.MensagemStatus : entry.MensagemStatus + " (" + entry.DetalhesAlerta + ")");
            }
            nivel = worst.NivelAlerta;
            status = string.Join("; ", texts.ToArray());
            return entries;
        }

        private static int Rank(Enum_AlertsLevels level)
        {
            switch (level)
            {
                case Enum_AlertsLevels.Error:
                case Enum_AlertsLevels.Critical:
                case Enum_AlertsLevels.FatalError:
                case Enum_AlertsLevels.Stop:
                case Enum_AlertsLevels.OtherError:
                case Enum_AlertsLevels.NetworkError:
                    return 3;
                case Enum_AlertsLevels.Warning:
                    return 2;
                case Enum_AlertsLevels.Information:
                case Enum_AlertsLevels.NotEvaluated:
                case Enum_AlertsLevels.Unknown:
                case Enum_AlertsLevels.Monitor:
                    return 1;
                default:
                    return 0;
            }
        }

        private static string Text(XmlNode node, string name)
        {
            XmlNode child = node.SelectSingleNode(".//*[local-name()='" + name + "']");
            return child == null ? null : child.InnerText.Trim();
        }

        private static int ReadInt(string ip, string community, string oid, int notRead)
        {
            int value;
            return int.TryParse(Snmp.ReadOID(ip, community, oid), out value) ? value : notRead;
        }
    }
}
