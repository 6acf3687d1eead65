/*
 * Builds a lookup table from alert codes reported by the device to the alert level the program
 * assigns to each. Keys are strings of two kinds: decimal digits, and names, some of which end in
 * digits. Every value is OtherError, NotEvaluated or Informational. The method is static, reads no
 * instance state and builds a fresh table on each call, so every caller gets its own copy.
 */
using System.Collections.Generic;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// Classe com as regras de leituras para este modelo
    /// </summary>
    public partial class HPOfficeJetPro8600 : IHPCounterBehavior, IHPSupplyBehavior
    {
        /// <summary>
        /// Every entry goes through Dictionary.Add, which throws ArgumentException on a repeated
        /// key, so listing a code a second time makes every call fail; change the existing entry
        /// instead. Lookups use the default string comparer, which is ordinal and case-sensitive,
        /// so "CarriageJam" would not match "carriageJam".
        /// </summary>
        public static Dictionary<string, Enum_AlertsLevels> GetGeralNivel()
        {
            // Because a new instance is created per call, a caller that adds or removes entries
            // changes only its own copy, never what later callers receive.
            Dictionary<string, Enum_AlertsLevels> Level = new Dictionary<string, Enum_AlertsLevels>();
            // Numeric codes are matched as text, so a lookup must use exactly these digits, with
            // no leading zeros, spaces or sign; an integer code has to be converted with ToString
            // before lookup.
            Level.Add("65809", Enum_AlertsLevels.OtherError);
            Level.Add("65810", Enum_AlertsLevels.OtherError);
            Level.Add("65703", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65728", Enum_AlertsLevels.OtherError);
            Level.Add("65729", Enum_AlertsLevels.OtherError);
            Level.Add("65730", Enum_AlertsLevels.OtherError);
            Level.Add("65747", Enum_AlertsLevels.OtherError);
            Level.Add("65746", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65760", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65757", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65751", Enum_AlertsLevels.OtherError);
            Level.Add("65709", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65734", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65710", Enum_AlertsLevels.OtherError);
            Level.Add("65711", Enum_AlertsLevels.OtherError);
            Level.Add("65712", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65713", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65724", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65725", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65726", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65723", Enum_AlertsLevels.OtherError);
            Level.Add("65731", Enum_AlertsLevels.OtherError);
            Level.Add("65797", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65798", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65628", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65629", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65634", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65630", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65631", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65570", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65901", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65902", Enum_AlertsLevels.NotEvaluated);
            // Named keys start here and are mixed with numeric ones below. The order of the Add
            // calls has no effect on lookups, so a new key can go anywhere in the list.
            Level.Add("badDuplexerConnection", Enum_AlertsLevels.NotEvaluated);
            Level.Add("carriageJam", Enum_AlertsLevels.NotEvaluated);
            Level.Add("closeDoorOrCover", Enum_AlertsLevels.NotEvaluated);
            Level.Add("closeTopCover", Enum_AlertsLevels.NotEvaluated);
            Level.Add("closeInkCover", Enum_AlertsLevels.NotEvaluated);
            Level.Add("hardError", Enum_AlertsLevels.NotEvaluated);
            Level.Add("insertOrCloseTray2", Enum_AlertsLevels.NotEvaluated);
            Level.Add("insertOrCloseTray", Enum_AlertsLevels.NotEvaluated);
            // One of the few named keys in this block that is not mapped to NotEvaluated;
            // insufficientMemory, just below, is set to OtherError.
            Level.Add("inPowerSave", Enum_AlertsLevels.Informational);
            Level.Add("insufficientMemory", Enum_AlertsLevels.OtherError);
            Level.Add("jamInPrinter", Enum_AlertsLevels.NotEvaluated);
            Level.Add("mediaTooShortToAutoDuplex", Enum_AlertsLevels.NotEvaluated);
            Level.Add("mediaTooLongToAutoDuplex", Enum_AlertsLevels.NotEvaluated);
            Level.Add("mediaTooShortToPrint", Enum_AlertsLevels.NotEvaluated);
            Level.Add("outputBinClosed", Enum_AlertsLevels.NotEvaluated);
            Level.Add("outputBinOpened", Enum_AlertsLevels.NotEvaluated);
            Level.Add("pickMotorStalled", Enum_AlertsLevels.NotEvaluated);
            Level.Add("primeMotorFailure", Enum_AlertsLevels.NotEvaluated);
            Level.Add("pumpMotorStalled", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65605", Enum_AlertsLevels.Informational);
            // scannerAdfDoorOpen and scannerAdfJam map to OtherError, while scannerError maps to
            // NotEvaluated. The level is set key by key, not by a shared name prefix.
            Level.Add("scannerAdfDoorOpen", Enum_AlertsLevels.OtherError);
            Level.Add("scannerAdfJam", Enum_AlertsLevels.OtherError);
            Level.Add("scannerError", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65701", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65573", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65905", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65716", Enum_AlertsLevels.OtherError);
            Level.Add("65717", Enum_AlertsLevels.OtherError);
            Level.Add("65888", Enum_AlertsLevels.NotEvaluated);
            Level.Add("sizeMismatchInTray", Enum_AlertsLevels.NotEvaluated);
            Level.Add("trayEmptyOrOpen", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65789", Enum_AlertsLevels.NotEvaluated);
            Level.Add("unexpectedTypeInTray", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65781", Enum_AlertsLevels.OtherError);
            Level.Add("65780", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65778", Enum_AlertsLevels.OtherError);
            Level.Add("65777", Enum_AlertsLevels.OtherError);
            Level.Add("65737", Enum_AlertsLevels.OtherError);
            Level.Add("65738", Enum_AlertsLevels.OtherError);
            Level.Add("65739", Enum_AlertsLevels.OtherError);
            Level.Add("65740", Enum_AlertsLevels.OtherError);
            Level.Add("65741", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65742", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65743", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65774", Enum_AlertsLevels.OtherError);
            Level.Add("65744", Enum_AlertsLevels.OtherError);
            Level.Add("65763", Enum_AlertsLevels.OtherError);
            Level.Add("65767", Enum_AlertsLevels.Informational);
            Level.Add("65768", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65536", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65719", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65762", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65845", Enum_AlertsLevels.Informational);
            Level.Add("65849", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65850", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65907", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65935", Enum_AlertsLevels.NotEvaluated);
            // printerFailure, printerError and shaidOOITooEarlyFailure are all NotEvaluated, so
            // the presence of a key does not by itself imply an error level; the mapped value
            // decides.
            Level.Add("printerFailure", Enum_AlertsLevels.NotEvaluated);
            Level.Add("printerError", Enum_AlertsLevels.NotEvaluated);
            Level.Add("shaidOOITooEarlyFailure", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65800", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65801", Enum_AlertsLevels.OtherError);
            Level.Add("65802", Enum_AlertsLevels.Informational);
            Level.Add("65794", Enum_AlertsLevels.OtherError);
            Level.Add("65764", Enum_AlertsLevels.OtherError);
            Level.Add("65765", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65808", Enum_AlertsLevels.OtherError);
            Level.Add("65772", Enum_AlertsLevels.OtherError);
            Level.Add("65766", Enum_AlertsLevels.Informational);
            Level.Add("65773", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65770", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65769", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65538", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65537", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65589", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65690", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65671", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65699", Enum_AlertsLevels.NotEvaluated);
            Level.Add("antiTheftEnabledSupplyDetected", Enum_AlertsLevels.NotEvaluated);
            Level.Add("cartridgeAltered", Enum_AlertsLevels.OtherError);
            Level.Add("cartridgeCounterfeit", Enum_AlertsLevels.OtherError);
            Level.Add("cartridgeCounterfeitQuestion", Enum_AlertsLevels.OtherError);
            Level.Add("cartridgeEmpty", Enum_AlertsLevels.NotEvaluated);
            Level.Add("cartridgeExpired", Enum_AlertsLevels.OtherError);
            Level.Add("cartridgeFailure", Enum_AlertsLevels.NotEvaluated);
            Level.Add("cartridgeInWrongOrder", Enum_AlertsLevels.NotEvaluated);
            Level.Add("cartridgeLow", Enum_AlertsLevels.Informational);
            // Keys such as cartridgeLow65681 join a name and digits into one string. A lookup of
            // plain cartridgeLow finds only the plain entry, not these combined keys, and each
            // combined key keeps its own level.
            Level.Add("cartridgeLow65681", Enum_AlertsLevels.Informational);
            Level.Add("cartridgeLow65682", Enum_AlertsLevels.Informational);
            Level.Add("cartridgeLow65698", Enum_AlertsLevels.Informational);
            Level.Add("cartridgeNearlyExpired", Enum_AlertsLevels.OtherError);
            Level.Add("cartridgeRefilled", Enum_AlertsLevels.OtherError);
            Level.Add("cartridgeVeryLow", Enum_AlertsLevels.OtherError);
            // Numeric codes resume after the named cartridge keys. Neighbouring codes can differ
            // in level: 65669 is Informational and 65672 is OtherError.
            Level.Add("65669", Enum_AlertsLevels.Informational);
            Level.Add("65672", Enum_AlertsLevels.OtherError);
            Level.Add("65561", Enum_AlertsLevels.Informational);
            Level.Add("65684", Enum_AlertsLevels.Informational);
            Level.Add("65862", Enum_AlertsLevels.Informational);
            Level.Add("65912", Enum_AlertsLevels.OtherError);
            Level.Add("65916", Enum_AlertsLevels.OtherError);
            Level.Add("65926", Enum_AlertsLevels.NotEvaluated);
            Level.Add("incompatibleConsumable", Enum_AlertsLevels.NotEvaluated);
            Level.Add("inkTooLowToPrime", Enum_AlertsLevels.OtherError);
            Level.Add("inReserveMode", Enum_AlertsLevels.OtherError);
            // The inReserveMode variants do not share a level: some suffixes map to OtherError and
            // others to NotEvaluated, so each combined key has to be looked up with its exact
            // text.
            Level.Add("inReserveMode65783", Enum_AlertsLevels.OtherError);
            Level.Add("inReserveMode65784", Enum_AlertsLevels.OtherError);
            Level.Add("inReserveMode65785", Enum_AlertsLevels.NotEvaluated);
            Level.Add("inReserveMode65786", Enum_AlertsLevels.NotEvaluated);
            Level.Add("inReserveMode65691", Enum_AlertsLevels.OtherError);
            Level.Add("inReserveMode65692", Enum_AlertsLevels.OtherError);
            Level.Add("inReserveMode65618", Enum_AlertsLevels.NotEvaluated);
            Level.Add("inReserveMode65619", Enum_AlertsLevels.NotEvaluated);
            Level.Add("inReserveMode65696", Enum_AlertsLevels.NotEvaluated);
            Level.Add("inReserveMode65697", Enum_AlertsLevels.NotEvaluated);
            Level.Add("insertNonSETUPCartridge", Enum_AlertsLevels.NotEvaluated);
            Level.Add("insertSETUPCartridge", Enum_AlertsLevels.NotEvaluated);
            Level.Add("nonHPSupplyDetected", Enum_AlertsLevels.Informational);
            Level.Add("65539", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65674", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65782", Enum_AlertsLevels.NotEvaluated);
            Level.Add("sehoAtInsertion", Enum_AlertsLevels.OtherError);
            Level.Add("65541", Enum_AlertsLevels.NotEvaluated);
            Level.Add("shaidElectricalFailure", Enum_AlertsLevels.NotEvaluated);
            Level.Add("shaidCalibrationCounterFailure", Enum_AlertsLevels.OtherError);
            Level.Add("startupRoutineFailed", Enum_AlertsLevels.NotEvaluated);
            Level.Add("supplyForwardIncompatible", Enum_AlertsLevels.NotEvaluated);
            Level.Add("supplyUpgradeFailed", Enum_AlertsLevels.NotEvaluated);
            Level.Add("supplyUpgradeSuccess", Enum_AlertsLevels.Informational);
            Level.Add("usedConsumable", Enum_AlertsLevels.Informational);
            Level.Add("65542", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65602", Enum_AlertsLevels.OtherError);
            Level.Add("65611", Enum_AlertsLevels.OtherError);
            Level.Add("65675", Enum_AlertsLevels.NotEvaluated);
            // This key is separate from cartridgeLow65698. Both map to Informational, but they are
            // matched independently, and changing one does not change the other.
            Level.Add("65698", Enum_AlertsLevels.Informational);
            Level.Add("65790", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65791", Enum_AlertsLevels.OtherError);
            Level.Add("65792", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65844", Enum_AlertsLevels.Informational);
            Level.Add("65846", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65847", Enum_AlertsLevels.Informational);
            Level.Add("65848", Enum_AlertsLevels.Informational);
            Level.Add("65851", Enum_AlertsLevels.Informational);
            Level.Add("65858", Enum_AlertsLevels.OtherError);
            Level.Add("65859", Enum_AlertsLevels.OtherError);
            Level.Add("65860", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65863", Enum_AlertsLevels.OtherError);
            Level.Add("65864", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65904", Enum_AlertsLevels.NotEvaluated);
            Level.Add("65939", Enum_AlertsLevels.NotEvaluated);
            // For a code not in the table, an indexer lookup throws KeyNotFoundException, while
            // TryGetValue returns false and leaves the level at its default.
            Level.Add("warnOnAnyInkMissing", Enum_AlertsLevels.NotEvaluated);
            // The filled table is returned directly and nothing is cached, so every call repeats
            // all the Add calls.
            return Level;
        }
    }
}
