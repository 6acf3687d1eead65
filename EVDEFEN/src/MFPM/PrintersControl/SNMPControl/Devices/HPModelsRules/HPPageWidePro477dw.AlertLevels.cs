/*
 * Builds the alert-severity table for the HPPageWidePro477dw model. One static method returns a
 * new string-keyed dictionary that maps each known event key to an Enum_AlertsLevels value of
 * Critical, Warning or Informational. Keys come in three shapes, all compared exactly as written:
 * bare numeric strings, camelCase event names, and camelCase names followed by a numeric suffix.
 * The method reads no state and takes no arguments, so it can be called at any time and in any
 * order relative to the class's other members. Each call allocates and fills its own dictionary,
 * so a caller that edits its copy does not affect later calls.
 */
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public partial class HPPageWidePro477dw : IHPCounterBehavior, IHPSupplyBehavior
    {
        /// <summary>
        /// Returns a mutable Dictionary rather than a read-only view, and nothing is cached, so a
        /// change one caller makes to the returned instance stays with that instance. A key that
        /// was never added is simply absent. A caller using the indexer gets KeyNotFoundException
        /// for an unknown event, while TryGetValue returns false. Choosing a fallback level for
        /// unknown keys is left to the caller.
        /// </summary>
        public static Dictionary<string, Enum_AlertsLevels> GetGeralNivel()
        {
            // Uses the default string comparer, which is ordinal and case-sensitive. "CarriageJam"
            // would not match "carriageJam", and " 65809" with a leading space would not match
            // "65809", so callers must pass keys in exactly the form stored here.
            var eventsNivel = new Dictionary<string, Enum_AlertsLevels>();

            // Numeric keys are stored as strings, not integers, so a code read from the device
            // must be turned into its plain decimal text before lookup. For example, "065809"
            // would not find this entry. The order of the Add calls has no effect on lookups.
            eventsNivel.Add("65809", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65810", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65703", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65728", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65729", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65730", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65747", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65746", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65760", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65757", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65751", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65709", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65734", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65710", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65711", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65712", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65713", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65724", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65725", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65726", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65723", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65731", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65797", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65798", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65628", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65629", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65634", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65630", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65631", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65570", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65901", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65902", Enum_AlertsLevels.Critical);
            // From here on, numeric and named keys are interleaved in the same table, so a caller
            // looks up either kind with the same call. Dictionary.Add throws ArgumentException on
            // a repeated key. Adding an entry whose key already appears anywhere in this list
            // would therefore make every call to this method fail, not just the lookup for that
            // key.
            eventsNivel.Add("badDuplexerConnection", Enum_AlertsLevels.Critical); // Bad duplexer connection
            eventsNivel.Add("carriageJam", Enum_AlertsLevels.Critical); // Carriage jam
            eventsNivel.Add("closeDoorOrCover", Enum_AlertsLevels.Critical); // Close door or cover
            eventsNivel.Add("closeTopCover", Enum_AlertsLevels.Critical); // Close top cover
            eventsNivel.Add("closeInkCover", Enum_AlertsLevels.Critical); // Close ink cover
            eventsNivel.Add("hardError", Enum_AlertsLevels.Critical); // Hard Error
            // insertOrCloseTray2 and insertOrCloseTray are separate entries. Lookup matches the
            // whole key, so "insertOrCloseTray2" never falls back to the shorter key, and the
            // shorter key never matches the longer one.
            eventsNivel.Add("insertOrCloseTray2", Enum_AlertsLevels.Critical); // Insert or close tray 2
            eventsNivel.Add("insertOrCloseTray", Enum_AlertsLevels.Critical); // Insert or close tray
            eventsNivel.Add("inPowerSave", Enum_AlertsLevels.Informational); // In the Power Save mode
            eventsNivel.Add("insufficientMemory", Enum_AlertsLevels.Warning); // Insufficient memory
            eventsNivel.Add("jamInPrinter", Enum_AlertsLevels.Critical); // Jam in printer
            eventsNivel.Add("mediaTooShortToAutoDuplex", Enum_AlertsLevels.Critical); // Media too short to duplex
            eventsNivel.Add("mediaTooLongToAutoDuplex", Enum_AlertsLevels.Critical); // Media too long to duplex
            eventsNivel.Add("mediaTooShortToPrint", Enum_AlertsLevels.Critical); // Media too short to print
            eventsNivel.Add("outputBinClosed", Enum_AlertsLevels.Critical); // Output bin closed
            eventsNivel.Add("outputBinOpened", Enum_AlertsLevels.Critical); // Output bin opened
            eventsNivel.Add("pickMotorStalled", Enum_AlertsLevels.Critical); // Pick motor stalled
            eventsNivel.Add("primeMotorFailure", Enum_AlertsLevels.Critical); // Prime motor failure
            eventsNivel.Add("pumpMotorStalled", Enum_AlertsLevels.Critical); // Pump motor stalled
            eventsNivel.Add("65605", Enum_AlertsLevels.Informational);
            eventsNivel.Add("scannerAdfDoorOpen", Enum_AlertsLevels.Warning); // Scanner ADF Door Open
            eventsNivel.Add("scannerAdfJam", Enum_AlertsLevels.Warning); // Scanner ADF Jam
            eventsNivel.Add("scannerError", Enum_AlertsLevels.Critical); // Scanner Error
            eventsNivel.Add("65701", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65573", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65905", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65716", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65717", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65888", Enum_AlertsLevels.Critical);
            eventsNivel.Add("sizeMismatchInTray", Enum_AlertsLevels.Critical); // Size mismatch in tray
            eventsNivel.Add("trayEmptyOrOpen", Enum_AlertsLevels.Critical); // Tray empty or open
            eventsNivel.Add("65789", Enum_AlertsLevels.Critical);
            eventsNivel.Add("unexpectedTypeInTray", Enum_AlertsLevels.Critical); // Unexpected type in tray
            eventsNivel.Add("65781", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65780", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65778", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65777", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65737", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65738", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65739", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65740", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65741", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65742", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65743", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65774", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65744", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65763", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65767", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65768", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65536", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65719", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65762", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65845", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65849", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65850", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65907", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65935", Enum_AlertsLevels.Critical);
            eventsNivel.Add("printerFailure", Enum_AlertsLevels.Critical); // Printer failure
            eventsNivel.Add("printerError", Enum_AlertsLevels.Critical); // Printer error
            eventsNivel.Add("shaidOOITooEarlyFailure", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65800", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65801", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65802", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65794", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65764", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65765", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65808", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65772", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65766", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65773", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65770", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65769", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65538", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65537", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65589", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65690", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65671", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65699", Enum_AlertsLevels.Critical);
            // Supply-related named keys use all three levels. For example, cartridgeEmpty is
            // Critical, cartridgeVeryLow is Warning and cartridgeLow is Informational, so the
            // level depends on the exact name and not on a shared prefix.
            eventsNivel.Add("antiTheftEnabledSupplyDetected", Enum_AlertsLevels.Critical); // AntiTheft-enabled cartridge detected
            eventsNivel.Add("cartridgeAltered", Enum_AlertsLevels.Warning); // Cartridge Altered
            eventsNivel.Add("cartridgeCounterfeit", Enum_AlertsLevels.Warning); // Cartridge counterfeit
            eventsNivel.Add("cartridgeCounterfeitQuestion", Enum_AlertsLevels.Warning); // Cartridge counterfeit?
            eventsNivel.Add("cartridgeEmpty", Enum_AlertsLevels.Critical); // Cartridge empty
            eventsNivel.Add("cartridgeExpired", Enum_AlertsLevels.Warning); // Cartridge expired
            eventsNivel.Add("cartridgeFailure", Enum_AlertsLevels.Critical); // Cartridge failure
            eventsNivel.Add("cartridgeInWrongOrder", Enum_AlertsLevels.Critical); // Cartridge in wrong order
            // cartridgeLow and the suffixed keys cartridgeLow65681, cartridgeLow65682 and
            // cartridgeLow65698 are four distinct entries, all Informational. The suffix is part
            // of the key and is not stripped. A caller sending "cartridgeLow65681" matches only
            // that entry, and a name with an unlisted suffix such as "cartridgeLow65000" matches
            // none of them.
            eventsNivel.Add("cartridgeLow", Enum_AlertsLevels.Informational); // Cartridge low
            eventsNivel.Add("cartridgeLow65681", Enum_AlertsLevels.Informational);
            eventsNivel.Add("cartridgeLow65682", Enum_AlertsLevels.Informational);
            eventsNivel.Add("cartridgeLow65698", Enum_AlertsLevels.Informational);
            eventsNivel.Add("cartridgeNearlyExpired", Enum_AlertsLevels.Warning); // Cartridge nearly expired
            eventsNivel.Add("cartridgeRefilled", Enum_AlertsLevels.Warning); // Cartridge refilled
            eventsNivel.Add("cartridgeVeryLow", Enum_AlertsLevels.Warning); // Cartridge very low
            eventsNivel.Add("65669", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65672", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65561", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65684", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65862", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65912", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65916", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65926", Enum_AlertsLevels.Critical);
            eventsNivel.Add("incompatibleConsumable", Enum_AlertsLevels.Critical); // Incompatible consumable
            eventsNivel.Add("inkTooLowToPrime", Enum_AlertsLevels.Warning); // Ink too low to prime
            eventsNivel.Add("inReserveMode", Enum_AlertsLevels.Warning); // In reserve mode
            // Suffixed keys let one event name carry different levels. The bare inReserveMode maps
            // to Warning, as do the 65783, 65784, 65691 and 65692 suffixes, while 65785, 65786,
            // 65618, 65619, 65696 and 65697 map to Critical. Looking up "inReserveMode65785"
            // therefore yields Critical even though "inReserveMode" yields Warning.
            eventsNivel.Add("inReserveMode65783", Enum_AlertsLevels.Warning);
            eventsNivel.Add("inReserveMode65784", Enum_AlertsLevels.Warning);
            eventsNivel.Add("inReserveMode65785", Enum_AlertsLevels.Critical);
            eventsNivel.Add("inReserveMode65786", Enum_AlertsLevels.Critical);
            eventsNivel.Add("inReserveMode65691", Enum_AlertsLevels.Warning);
            eventsNivel.Add("inReserveMode65692", Enum_AlertsLevels.Warning);
            eventsNivel.Add("inReserveMode65618", Enum_AlertsLevels.Critical);
            eventsNivel.Add("inReserveMode65619", Enum_AlertsLevels.Critical);
            eventsNivel.Add("inReserveMode65696", Enum_AlertsLevels.Critical);
            eventsNivel.Add("inReserveMode65697", Enum_AlertsLevels.Critical);
            eventsNivel.Add("insertNonSETUPCartridge", Enum_AlertsLevels.Critical); // Insert the non-Setup cartridge
            eventsNivel.Add("insertSETUPCartridge", Enum_AlertsLevels.Critical); // Insert the SETUP cartridge
            eventsNivel.Add("nonHPSupplyDetected", Enum_AlertsLevels.Informational); // Non-HP supply detected
            eventsNivel.Add("65539", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65674", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65782", Enum_AlertsLevels.Critical);
            eventsNivel.Add("sehoAtInsertion", Enum_AlertsLevels.Warning); // SEHO error at insertion
            eventsNivel.Add("65541", Enum_AlertsLevels.Critical);
            eventsNivel.Add("shaidElectricalFailure", Enum_AlertsLevels.Critical); // Shaid electrical failure
            // shaidCalibrationCounterFailure is Warning, while shaidElectricalFailure just above
            // and shaidOOITooEarlyFailure earlier are Critical. Keys sharing a prefix do not share
            // a level, so each one must be set on its own when levels are changed.
            eventsNivel.Add("shaidCalibrationCounterFailure", Enum_AlertsLevels.Warning);
            eventsNivel.Add("startupRoutineFailed", Enum_AlertsLevels.Critical); // Startup routine failed
            eventsNivel.Add("supplyForwardIncompatible", Enum_AlertsLevels.Critical); // Supply forward incompatible
            eventsNivel.Add("supplyUpgradeFailed", Enum_AlertsLevels.Critical); // Supply upgrade failed
            eventsNivel.Add("supplyUpgradeSuccess", Enum_AlertsLevels.Informational); // Supply upgrade success
            eventsNivel.Add("usedConsumable", Enum_AlertsLevels.Informational); // Used consumable
            eventsNivel.Add("65542", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65602", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65611", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65675", Enum_AlertsLevels.Critical);
            // "65698" is a bare numeric key, distinct from "cartridgeLow65698" above. Both map to
            // Informational, but changing one does not change the other, and a lookup for either
            // form finds only its own entry.
            eventsNivel.Add("65698", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65790", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65791", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65792", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65844", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65846", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65847", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65848", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65851", Enum_AlertsLevels.Informational);
            eventsNivel.Add("65858", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65859", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65860", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65863", Enum_AlertsLevels.Warning);
            eventsNivel.Add("65864", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65904", Enum_AlertsLevels.Critical);
            eventsNivel.Add("65939", Enum_AlertsLevels.Critical);
            // Last entry of the table. New keys can be added anywhere before the return as long as
            // they do not repeat an existing key, since a duplicate would throw as soon as the
            // method runs.
            eventsNivel.Add("warnOnAnyInkMissing", Enum_AlertsLevels.Critical); // Warn on any ink missing

            // Hands back the filled dictionary. Every call repeats all the Add calls above, so a
            // caller that looks up many events should keep the returned instance rather than call
            // this method once per lookup.
            return eventsNivel;
        }
    }
}
