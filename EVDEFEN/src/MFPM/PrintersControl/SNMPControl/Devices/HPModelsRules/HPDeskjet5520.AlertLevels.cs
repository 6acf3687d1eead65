/*
 * Maps string alert keys to alert levels for HPDeskjet5520 through one static method that builds a
 * lookup table from scratch on every call. There are three kinds of key: bare numeric strings,
 * camelCase condition names, and condition names with a number appended. Each is matched as an
 * exact string. Only three levels appear in the table: None, Error and FatalError. A key that is
 * not listed has no entry at all, which is different from an entry whose level is None.
 */
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public partial class HPDeskjet5520 : IHPCounterBehavior, IHPSupplyBehavior
    {

        /// <summary>
        /// Builds and returns a new dictionary each time it is called, so a caller that adds,
        /// removes or changes entries only alters its own copy and never affects a later call. The
        /// cost is that more than 180 entries are rebuilt per call, so a caller that resolves many
        /// keys should keep the returned dictionary rather than call this again for each key.
        /// </summary>
        public static Dictionary<string, Enum_AlertsLevels> GetGeralNivel()
        {
            // No comparer is passed, so the default string comparison applies and lookups are
            // ordinal and case-sensitive: "CarriageJam" would not find the "carriageJam" entry. No
            // initial capacity is given either, so the table resizes internally several times
            // while it is being filled.
            Dictionary<string, Enum_AlertsLevels> dicionarioGeral = new Dictionary<string, Enum_AlertsLevels>();
            // Add is used for every entry rather than the indexer, so each key must be unique.
            // Repeating a key throws ArgumentException, the whole method fails and no table is
            // returned. Before adding a new code, search the list for the same string.
            dicionarioGeral.Add("65809", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65810", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65703", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65728", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65729", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65730", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65747", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65746", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65760", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65757", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65751", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65709", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65734", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65710", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65711", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65712", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65713", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65724", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65725", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65726", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65723", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65731", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65797", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65798", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65628", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65629", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65634", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65630", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65631", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65570", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65901", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65902", Enum_AlertsLevels.FatalError);
            // From here numeric keys are mixed with camelCase condition names in the same table.
            // Insertion order has no effect on lookups, so entries can be regrouped freely as long
            // as no key is repeated.
            dicionarioGeral.Add("badDuplexerConnection", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("carriageJam", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("closeDoorOrCover", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("closeTopCover", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("closeInkCover", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("hardError", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("insertOrCloseTray2", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("insertOrCloseTray", Enum_AlertsLevels.FatalError);
            // inPowerSave is kept in the table with level None rather than left out. A lookup
            // therefore finds the key and gets None, instead of failing to find it.
            dicionarioGeral.Add("inPowerSave", Enum_AlertsLevels.None);
            dicionarioGeral.Add("insufficientMemory", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("jamInPrinter", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("mediaTooShortToAutoDuplex", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("mediaTooLongToAutoDuplex", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("mediaTooShortToPrint", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("outputBinClosed", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("outputBinOpened", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("pickMotorStalled", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("primeMotorFailure", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("pumpMotorStalled", Enum_AlertsLevels.FatalError);
            // A numeric key listed with None behaves the same way: a lookup on it finds an entry,
            // and that entry's level is None.
            dicionarioGeral.Add("65605", Enum_AlertsLevels.None);
            dicionarioGeral.Add("scannerAdfDoorOpen", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("scannerAdfJam", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("scannerError", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65701", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65573", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65905", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65716", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65717", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65888", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("sizeMismatchInTray", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("trayEmptyOrOpen", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65789", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("unexpectedTypeInTray", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65781", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65780", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65778", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65777", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65737", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65738", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65739", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65740", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65741", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65742", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65743", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65774", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65744", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65763", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65767", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65768", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65536", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65719", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65762", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65845", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65849", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65850", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65907", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65935", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("printerFailure", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("printerError", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("shaidOOITooEarlyFailure", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65800", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65801", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65802", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65794", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65764", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65765", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65808", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65772", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65766", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65773", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65770", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65769", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65538", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65537", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65589", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65690", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65671", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65699", Enum_AlertsLevels.FatalError);
            // The block below holds the cartridge and supply condition names, mixed with numeric
            // keys like the rest of the table.
            dicionarioGeral.Add("antiTheftEnabledSupplyDetected", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("cartridgeAltered", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("cartridgeCounterfeit", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("cartridgeCounterfeitQuestion", Enum_AlertsLevels.Error);
            // Cartridge state keys escalate by severity: cartridgeLow maps to None,
            // cartridgeVeryLow to Error and cartridgeEmpty to FatalError. Changing one of these
            // levels changes only that exact key.
            dicionarioGeral.Add("cartridgeEmpty", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("cartridgeExpired", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("cartridgeFailure", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("cartridgeInWrongOrder", Enum_AlertsLevels.FatalError);
            // cartridgeLow and its three number-suffixed variants are four separate keys, and all
            // of them map to None. A lookup on "cartridgeLow65681" never falls back to the bare
            // "cartridgeLow" entry; each string must be listed itself.
            dicionarioGeral.Add("cartridgeLow", Enum_AlertsLevels.None);
            dicionarioGeral.Add("cartridgeLow65681", Enum_AlertsLevels.None);
            dicionarioGeral.Add("cartridgeLow65682", Enum_AlertsLevels.None);
            dicionarioGeral.Add("cartridgeLow65698", Enum_AlertsLevels.None);
            dicionarioGeral.Add("cartridgeNearlyExpired", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("cartridgeRefilled", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("cartridgeVeryLow", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65669", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65672", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65561", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65684", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65862", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65912", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65916", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65926", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("incompatibleConsumable", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("inkTooLowToPrime", Enum_AlertsLevels.Error);
            // The inReserveMode variants show why the suffixed keys exist: the same condition name
            // carries different levels depending on the number. The bare inReserveMode key and
            // inReserveMode65783 resolve to Error, while inReserveMode65785 and inReserveMode65618
            // resolve to FatalError. A lookup must use the full combined string to get the
            // intended level.
            dicionarioGeral.Add("inReserveMode", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("inReserveMode65783", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("inReserveMode65784", Enum_AlertsLevels.Error);
            // From this suffix on, several inReserveMode variants escalate to FatalError while
            // others stay at Error. A new variant therefore needs its level chosen explicitly; it
            // does not inherit the bare key's Error.
            dicionarioGeral.Add("inReserveMode65785", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("inReserveMode65786", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("inReserveMode65691", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("inReserveMode65692", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("inReserveMode65618", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("inReserveMode65619", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("inReserveMode65696", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("inReserveMode65697", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("insertNonSETUPCartridge", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("insertSETUPCartridge", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("nonHPSupplyDetected", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65539", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65674", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65782", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("sehoAtInsertion", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65541", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("shaidElectricalFailure", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("shaidCalibrationCounterFailure", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("startupRoutineFailed", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("supplyForwardIncompatible", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("supplyUpgradeFailed", Enum_AlertsLevels.FatalError);
            // supplyUpgradeSuccess and usedConsumable are listed with None, so they are recognised
            // keys that carry no alert level.
            dicionarioGeral.Add("supplyUpgradeSuccess", Enum_AlertsLevels.None);
            dicionarioGeral.Add("usedConsumable", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65542", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65602", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65611", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65675", Enum_AlertsLevels.FatalError);
            // The bare key "65698" is distinct from "cartridgeLow65698" above. Both map to None,
            // but changing one leaves the other untouched because they are compared as whole
            // strings.
            dicionarioGeral.Add("65698", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65790", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65791", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65792", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65844", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65846", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65847", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65848", Enum_AlertsLevels.None);
            // Several numeric keys in this run map to None while their neighbours map to Error or
            // FatalError. Adjacent numbers do not share a level, so each code must be set on its
            // own.
            dicionarioGeral.Add("65851", Enum_AlertsLevels.None);
            dicionarioGeral.Add("65858", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65859", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65860", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65863", Enum_AlertsLevels.Error);
            dicionarioGeral.Add("65864", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65904", Enum_AlertsLevels.FatalError);
            dicionarioGeral.Add("65939", Enum_AlertsLevels.FatalError);
            // Dictionary enumeration order is not guaranteed, so callers should not expect entries
            // to come back in the order they are added here.
            dicionarioGeral.Add("warnOnAnyInkMissing", Enum_AlertsLevels.FatalError);
            // The returned table is never null or empty, since every Add above runs
            // unconditionally before this return.
            return dicionarioGeral;
        }
    }
}
