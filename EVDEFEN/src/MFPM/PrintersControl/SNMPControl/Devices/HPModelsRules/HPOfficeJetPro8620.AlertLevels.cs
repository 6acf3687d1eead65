/*
 * Builds and returns a lookup table that maps alert key strings to an Enum_AlertsLevels severity
 * of Stop, Error or Info. The method is static and reads no instance state. Each call fills a
 * newly allocated Dictionary, so a caller can add, remove or change entries without affecting the
 * table that later calls return. Keys come in three forms: digit strings, camelCase names, and
 * names with digits appended. A lookup only finds an entry when its key matches exactly.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public partial class HPOfficeJetPro8620 :IHPCounterBehavior,IHPSupplyBehavior
    {
        /// <summary>
        /// Returns a new dictionary on every call by running a fixed sequence of Add calls, so it
        /// does the full work each time. Callers that look up levels often pay for rebuilding the
        /// table on each call unless they keep the result.
        /// </summary>
        public static Dictionary<string, Enum_AlertsLevels> GetGeralNivel() {
            // No comparer is passed, so string keys use the default comparer. That comparison is
            // ordinal and case-sensitive: "CarriageJam" would not find the "carriageJam" entry,
            // and " 65592" with a leading space would not find "65592".
            Dictionary<string, Enum_AlertsLevels> geralNivel = new Dictionary<string, Enum_AlertsLevels>();                                                                           
            // Dictionary.Add throws ArgumentException when the key is already present. Any entry
            // added to this list must use a key that no earlier or later Add in the method already
            // uses, or every call to the method fails. Use the indexer instead if overwriting is
            // intended.
            geralNivel.Add("65592", Enum_AlertsLevels.Stop);
            geralNivel.Add("65809", Enum_AlertsLevels.Stop);
            geralNivel.Add("65810", Enum_AlertsLevels.Stop);
            // Neighbouring numeric keys do not share a level. For example, "65592" maps to Stop
            // and "65703" maps to Error. Each entry has to be checked on its own rather than
            // inferred from its range.
            geralNivel.Add("65703", Enum_AlertsLevels.Error);
            geralNivel.Add("65728", Enum_AlertsLevels.Stop);
            geralNivel.Add("65729", Enum_AlertsLevels.Stop);
            geralNivel.Add("65730", Enum_AlertsLevels.Stop);
            geralNivel.Add("65747", Enum_AlertsLevels.Stop);
            geralNivel.Add("65746", Enum_AlertsLevels.Error);
            geralNivel.Add("65760", Enum_AlertsLevels.Error);
            geralNivel.Add("65757", Enum_AlertsLevels.Error);
            geralNivel.Add("65751", Enum_AlertsLevels.Stop);
            geralNivel.Add("65709", Enum_AlertsLevels.Error);
            geralNivel.Add("65734", Enum_AlertsLevels.Error);
            geralNivel.Add("65710", Enum_AlertsLevels.Stop);
            geralNivel.Add("65711", Enum_AlertsLevels.Stop);
            geralNivel.Add("65712", Enum_AlertsLevels.Error);
            geralNivel.Add("65713", Enum_AlertsLevels.Error);
            geralNivel.Add("65724", Enum_AlertsLevels.Error);
            geralNivel.Add("65725", Enum_AlertsLevels.Error);
            geralNivel.Add("65726", Enum_AlertsLevels.Error);
            geralNivel.Add("65723", Enum_AlertsLevels.Stop);
            geralNivel.Add("65731", Enum_AlertsLevels.Stop);
            geralNivel.Add("65797", Enum_AlertsLevels.Error);
            geralNivel.Add("65798", Enum_AlertsLevels.Error);
            geralNivel.Add("65628", Enum_AlertsLevels.Error);
            geralNivel.Add("65629", Enum_AlertsLevels.Error);
            geralNivel.Add("65634", Enum_AlertsLevels.Error);
            geralNivel.Add("65630", Enum_AlertsLevels.Error);
            geralNivel.Add("65631", Enum_AlertsLevels.Error);
            geralNivel.Add("65570", Enum_AlertsLevels.Error);
            geralNivel.Add("65901", Enum_AlertsLevels.Error);
            geralNivel.Add("65902", Enum_AlertsLevels.Error);
            // Named keys begin here, mixed with numeric ones later in the list. Lookup uses only
            // the key text, so grouping or sorting the Add calls has no effect on any result.
            geralNivel.Add("badDuplexerConnection", Enum_AlertsLevels.Error);
            geralNivel.Add("carriageJam", Enum_AlertsLevels.Error);
            geralNivel.Add("closeDoorOrCover", Enum_AlertsLevels.Error);
            geralNivel.Add("closeTopCover", Enum_AlertsLevels.Error);
            geralNivel.Add("closeInkCover", Enum_AlertsLevels.Error);
            geralNivel.Add("hardError", Enum_AlertsLevels.Error);
            // "insertOrCloseTray2" and "insertOrCloseTray" are separate keys. Lookup is
            // exact-match, not prefix-based, so "insertOrCloseTray2" returns this entry's level
            // and never the shorter key's.
            geralNivel.Add("insertOrCloseTray2", Enum_AlertsLevels.Error);
            geralNivel.Add("insertOrCloseTray", Enum_AlertsLevels.Error);
            // This is one of the few named keys mapped to Info. Most of the named keys around it
            // map to Error.
            geralNivel.Add("inPowerSave", Enum_AlertsLevels.Info);
            geralNivel.Add("insufficientMemory", Enum_AlertsLevels.Stop);
            geralNivel.Add("jamInPrinter", Enum_AlertsLevels.Error);
            geralNivel.Add("mediaTooShortToAutoDuplex", Enum_AlertsLevels.Error);
            geralNivel.Add("mediaTooLongToAutoDuplex", Enum_AlertsLevels.Error);
            geralNivel.Add("mediaTooShortToPrint", Enum_AlertsLevels.Error);
            geralNivel.Add("outputBinClosed", Enum_AlertsLevels.Error);
            geralNivel.Add("outputBinOpened", Enum_AlertsLevels.Error);
            geralNivel.Add("pickMotorStalled", Enum_AlertsLevels.Error);
            geralNivel.Add("primeMotorFailure", Enum_AlertsLevels.Error);
            geralNivel.Add("pumpMotorStalled", Enum_AlertsLevels.Error);
            // This numeric key sits among named keys and maps to Info. Its position in the
            // sequence does not matter, because a Dictionary does not use insertion order when
            // looking up a key.
            geralNivel.Add("65605", Enum_AlertsLevels.Info);           
            // These two scanner keys map to Stop. The scanner key on the next line maps to Error,
            // so entries with a shared prefix can still differ in level.
            geralNivel.Add("scannerAdfDoorOpen", Enum_AlertsLevels.Stop);
            geralNivel.Add("scannerAdfJam", Enum_AlertsLevels.Stop);
            geralNivel.Add("scannerError", Enum_AlertsLevels.Error);
            geralNivel.Add("65701", Enum_AlertsLevels.Error);
            geralNivel.Add("65573", Enum_AlertsLevels.Error);
            geralNivel.Add("65905", Enum_AlertsLevels.Error);
            geralNivel.Add("65716", Enum_AlertsLevels.Stop);
            geralNivel.Add("65717", Enum_AlertsLevels.Stop);
            geralNivel.Add("65888", Enum_AlertsLevels.Error);
            geralNivel.Add("sizeMismatchInTray", Enum_AlertsLevels.Error);
            geralNivel.Add("trayEmptyOrOpen", Enum_AlertsLevels.Error);
            geralNivel.Add("65789", Enum_AlertsLevels.Error);
            geralNivel.Add("unexpectedTypeInTray", Enum_AlertsLevels.Error);
            geralNivel.Add("65781", Enum_AlertsLevels.Stop);
            geralNivel.Add("65780", Enum_AlertsLevels.Error);
            geralNivel.Add("65778", Enum_AlertsLevels.Stop);
            geralNivel.Add("65777", Enum_AlertsLevels.Stop);
            geralNivel.Add("65737", Enum_AlertsLevels.Stop);
            geralNivel.Add("65738", Enum_AlertsLevels.Stop);
            geralNivel.Add("65739", Enum_AlertsLevels.Stop);
            geralNivel.Add("65740", Enum_AlertsLevels.Stop);
            geralNivel.Add("65741", Enum_AlertsLevels.Error);
            geralNivel.Add("65742", Enum_AlertsLevels.Error);
            geralNivel.Add("65743", Enum_AlertsLevels.Error);
            geralNivel.Add("65774", Enum_AlertsLevels.Stop);
            geralNivel.Add("65744", Enum_AlertsLevels.Stop);
            geralNivel.Add("65763", Enum_AlertsLevels.Stop);
            geralNivel.Add("65767", Enum_AlertsLevels.Info);
            geralNivel.Add("65768", Enum_AlertsLevels.Error);
            geralNivel.Add("65536", Enum_AlertsLevels.Error);
            geralNivel.Add("65719", Enum_AlertsLevels.Error);
            geralNivel.Add("65762", Enum_AlertsLevels.Error);
            geralNivel.Add("65845", Enum_AlertsLevels.Info);
            geralNivel.Add("65849", Enum_AlertsLevels.Error);
            geralNivel.Add("65850", Enum_AlertsLevels.Error);
            geralNivel.Add("65907", Enum_AlertsLevels.Error);
            geralNivel.Add("65935", Enum_AlertsLevels.Error);
            // "printerFailure" and "printerError" are distinct exact keys that both map to Error.
            // Changing one of them does not change the other.
            geralNivel.Add("printerFailure", Enum_AlertsLevels.Error);
            geralNivel.Add("printerError", Enum_AlertsLevels.Error);
            geralNivel.Add("shaidOOITooEarlyFailure", Enum_AlertsLevels.Error);
            geralNivel.Add("65800", Enum_AlertsLevels.Error);
            geralNivel.Add("65801", Enum_AlertsLevels.Stop);
            geralNivel.Add("65802", Enum_AlertsLevels.Info);
            geralNivel.Add("65794", Enum_AlertsLevels.Stop);
            geralNivel.Add("65764", Enum_AlertsLevels.Stop);
            geralNivel.Add("65765", Enum_AlertsLevels.Error);
            geralNivel.Add("65808", Enum_AlertsLevels.Stop);
            geralNivel.Add("65772", Enum_AlertsLevels.Stop);
            geralNivel.Add("65766", Enum_AlertsLevels.Info);
            geralNivel.Add("65773", Enum_AlertsLevels.Error);
            geralNivel.Add("65770", Enum_AlertsLevels.Error);
            geralNivel.Add("65769", Enum_AlertsLevels.Error);
            geralNivel.Add("65538", Enum_AlertsLevels.Error);
            geralNivel.Add("65537", Enum_AlertsLevels.Error); 

            // A second run of entries begins after the blank line, but it goes into the same
            // dictionary. Any key here that repeats a key from the first run makes Add throw, just
            // as a repeat within one run would.
            geralNivel.Add("65589", Enum_AlertsLevels.Error);                                    
            geralNivel.Add("65690", Enum_AlertsLevels.Error);
            geralNivel.Add("65671", Enum_AlertsLevels.Error);
            geralNivel.Add("65699", Enum_AlertsLevels.Error);
            // Cartridge and supply names start here. Their levels vary by case: "cartridgeEmpty"
            // gives Error, "cartridgeLow" gives Info and "cartridgeVeryLow" gives Stop.
            geralNivel.Add("antiTheftEnabledSupplyDetected", Enum_AlertsLevels.Error);
            geralNivel.Add("cartridgeAltered", Enum_AlertsLevels.Stop);
            geralNivel.Add("cartridgeCounterfeit", Enum_AlertsLevels.Stop);
            geralNivel.Add("cartridgeCounterfeitQuestion", Enum_AlertsLevels.Stop);
            geralNivel.Add("cartridgeEmpty", Enum_AlertsLevels.Error);
            geralNivel.Add("cartridgeExpired", Enum_AlertsLevels.Stop);
            geralNivel.Add("cartridgeFailure", Enum_AlertsLevels.Error);
            geralNivel.Add("cartridgeInWrongOrder", Enum_AlertsLevels.Error);
            geralNivel.Add("cartridgeLow", Enum_AlertsLevels.Info);
            geralNivel.Add("cartridgeLow65681", Enum_AlertsLevels.Info);
            geralNivel.Add("cartridgeLow65682", Enum_AlertsLevels.Info);
            geralNivel.Add("cartridgeLow65698", Enum_AlertsLevels.Info);
            geralNivel.Add("cartridgeNearlyExpired", Enum_AlertsLevels.Stop);
            geralNivel.Add("cartridgeRefilled", Enum_AlertsLevels.Stop);
            geralNivel.Add("cartridgeVeryLow", Enum_AlertsLevels.Stop);
            geralNivel.Add("65669", Enum_AlertsLevels.Info);
            geralNivel.Add("65672", Enum_AlertsLevels.Stop);
            geralNivel.Add("65561", Enum_AlertsLevels.Info);
            geralNivel.Add("65684", Enum_AlertsLevels.Info);
            geralNivel.Add("65862", Enum_AlertsLevels.Info);
            geralNivel.Add("65912", Enum_AlertsLevels.Stop);
            geralNivel.Add("65916", Enum_AlertsLevels.Stop);
            geralNivel.Add("65926", Enum_AlertsLevels.Error);
            geralNivel.Add("incompatibleConsumable", Enum_AlertsLevels.Error);                                   
            geralNivel.Add("inkTooLowToPrime", Enum_AlertsLevels.Stop);
            geralNivel.Add("inReserveMode", Enum_AlertsLevels.Stop);
            // The base key and its suffixed forms can carry different levels. "inReserveMode" and
            // "inReserveMode65783" both give Stop, while "inReserveMode65785" and
            // "inReserveMode65618" give Error. A caller only gets the suffixed level if it builds
            // the exact suffixed key.
            geralNivel.Add("inReserveMode65783", Enum_AlertsLevels.Stop);
            geralNivel.Add("inReserveMode65784", Enum_AlertsLevels.Stop);
            geralNivel.Add("inReserveMode65785", Enum_AlertsLevels.Error);
            geralNivel.Add("inReserveMode65786", Enum_AlertsLevels.Error);
            geralNivel.Add("inReserveMode65691", Enum_AlertsLevels.Stop);
            geralNivel.Add("inReserveMode65692", Enum_AlertsLevels.Stop);
            geralNivel.Add("inReserveMode65618", Enum_AlertsLevels.Error);
            geralNivel.Add("inReserveMode65619", Enum_AlertsLevels.Error);
            geralNivel.Add("inReserveMode65696", Enum_AlertsLevels.Error);
            geralNivel.Add("inReserveMode65697", Enum_AlertsLevels.Error);
            geralNivel.Add("insertNonSETUPCartridge", Enum_AlertsLevels.Error);
            geralNivel.Add("insertSETUPCartridge", Enum_AlertsLevels.Error);
            // This supply-related name maps to Info, unlike the Error entries on either side of
            // it.
            geralNivel.Add("nonHPSupplyDetected", Enum_AlertsLevels.Info);
            // More numeric keys appear among the named supply entries. As elsewhere, they are
            // looked up only by exact string and never as numbers, so "065539" would not match.
            geralNivel.Add("65539", Enum_AlertsLevels.Error);
            geralNivel.Add("65674", Enum_AlertsLevels.Error);
            geralNivel.Add("65782", Enum_AlertsLevels.Error);
            geralNivel.Add("sehoAtInsertion", Enum_AlertsLevels.Stop);
            geralNivel.Add("65541", Enum_AlertsLevels.Error);
            geralNivel.Add("shaidElectricalFailure", Enum_AlertsLevels.Error);
            geralNivel.Add("shaidCalibrationCounterFailure", Enum_AlertsLevels.Stop);
            geralNivel.Add("startupRoutineFailed", Enum_AlertsLevels.Error);
            geralNivel.Add("supplyForwardIncompatible", Enum_AlertsLevels.Error);
            geralNivel.Add("supplyUpgradeFailed", Enum_AlertsLevels.Error);
            geralNivel.Add("supplyUpgradeSuccess", Enum_AlertsLevels.Info);
            geralNivel.Add("usedConsumable", Enum_AlertsLevels.Info);
            geralNivel.Add("65542", Enum_AlertsLevels.Error);
            geralNivel.Add("65602", Enum_AlertsLevels.Stop);
            geralNivel.Add("65611", Enum_AlertsLevels.Stop);
            geralNivel.Add("65675", Enum_AlertsLevels.Error);
            // "65698" is a plain numeric key that is separate from "cartridgeLow65698" added
            // earlier. Both currently give Info, but they are stored and edited as two entries.
            geralNivel.Add("65698", Enum_AlertsLevels.Info);
            geralNivel.Add("65790", Enum_AlertsLevels.Error);
            geralNivel.Add("65791", Enum_AlertsLevels.Stop);
            geralNivel.Add("65792", Enum_AlertsLevels.Error);
            geralNivel.Add("65844", Enum_AlertsLevels.Info);
            geralNivel.Add("65846", Enum_AlertsLevels.Error);
            geralNivel.Add("65847", Enum_AlertsLevels.Info);
            geralNivel.Add("65848", Enum_AlertsLevels.Info);
            geralNivel.Add("65851", Enum_AlertsLevels.Info);
            // Consecutive keys "65858" and "65859" both give Stop, while "65860" gives Error. The
            // step from one key to the next says nothing about its level.
            geralNivel.Add("65858", Enum_AlertsLevels.Stop);
            geralNivel.Add("65859", Enum_AlertsLevels.Stop);
            geralNivel.Add("65860", Enum_AlertsLevels.Error);
            geralNivel.Add("65863", Enum_AlertsLevels.Stop);
            geralNivel.Add("65864", Enum_AlertsLevels.Error);
            geralNivel.Add("65904", Enum_AlertsLevels.Error);
            geralNivel.Add("65939", Enum_AlertsLevels.Error);
            // Last entry in the table. A key added after this line but before the return would
            // still be found by callers. Anything placed after the return statement would never
            // run.
            geralNivel.Add("warnOnAnyInkMissing", Enum_AlertsLevels.Error);                                    
            // The filled dictionary goes to the caller with the default comparer still in place. A
            // key not added above is absent, so the dictionary's indexer throws
            // KeyNotFoundException for it, while TryGetValue returns false.
            return geralNivel;
        }
    }
}
