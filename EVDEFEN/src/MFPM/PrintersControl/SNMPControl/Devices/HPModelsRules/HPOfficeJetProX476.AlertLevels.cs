/*
 * Builds a lookup table that maps the alert keys reported for this printer model to a severity
 * level: ERRO, AVISO or INFORMACAO. Keys come in two forms. Some are bare numeric strings. Others
 * are named identifiers, and some of those carry a numeric suffix or a "his" prefix that repeats a
 * numeric key. The table is rebuilt from literals on every call and keeps no shared state, so each
 * caller gets its own dictionary. Matching is exact and case-sensitive because the dictionary uses
 * the default string comparer.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public partial class HPOfficeJetProX476 : IHPCounterBehavior, IHPSupplyBehavior
    {
        /// <summary>
        /// Static, so it can be called without an instance of the model class. It takes no input,
        /// and its only result is the freshly filled dictionary. Each call allocates a new
        /// dictionary and adds every entry below, so a caller that needs the table repeatedly pays
        /// that cost each time unless it keeps the result.
        /// </summary>
        public static Dictionary<string, Enum_AlertsLevels> GetGeralNivel()
        {
            // Created with the default comparer, so "Ready" would not find the "ready" entry; keys
            // must be looked up in the exact case written here. A key that isn't listed is simply
            // absent: the indexer would throw KeyNotFoundException, while TryGetValue would return
            // false.
            Dictionary<string, Enum_AlertsLevels> dicl = new Dictionary<string, Enum_AlertsLevels>();
            // Add throws ArgumentException when the key already exists, so a repeated key anywhere
            // in this list would make every call fail. A new entry must use a key not yet present.
            // The order of insertion has no effect on lookups.
            dicl.Add("65703", Enum_AlertsLevels.ERRO);
            dicl.Add("65728", Enum_AlertsLevels.AVISO);
            dicl.Add("65729", Enum_AlertsLevels.AVISO);
            dicl.Add("65730", Enum_AlertsLevels.AVISO);
            dicl.Add("65747", Enum_AlertsLevels.AVISO);
            dicl.Add("65746", Enum_AlertsLevels.ERRO);
            dicl.Add("65760", Enum_AlertsLevels.ERRO);
            dicl.Add("65757", Enum_AlertsLevels.ERRO);
            dicl.Add("65751", Enum_AlertsLevels.AVISO);
            dicl.Add("65709", Enum_AlertsLevels.ERRO);
            dicl.Add("65734", Enum_AlertsLevels.ERRO);
            dicl.Add("65710", Enum_AlertsLevels.AVISO);
            dicl.Add("65711", Enum_AlertsLevels.AVISO);
            dicl.Add("65712", Enum_AlertsLevels.ERRO);
            dicl.Add("65713", Enum_AlertsLevels.ERRO);
            dicl.Add("65724", Enum_AlertsLevels.ERRO);
            dicl.Add("65725", Enum_AlertsLevels.ERRO);
            dicl.Add("65726", Enum_AlertsLevels.ERRO);
            dicl.Add("65723", Enum_AlertsLevels.AVISO);
            dicl.Add("65731", Enum_AlertsLevels.AVISO);
            dicl.Add("65797", Enum_AlertsLevels.ERRO);
            dicl.Add("65798", Enum_AlertsLevels.ERRO);
            dicl.Add("65628", Enum_AlertsLevels.ERRO);
            dicl.Add("65629", Enum_AlertsLevels.ERRO);
            dicl.Add("65634", Enum_AlertsLevels.ERRO);
            dicl.Add("65630", Enum_AlertsLevels.ERRO);
            dicl.Add("65631", Enum_AlertsLevels.ERRO);
            // From here, named identifiers are mixed in with the numeric keys. Both share one key
            // space, so a numeric string and a name only collide if they are the same text.
            dicl.Add("badDuplexerConnection", Enum_AlertsLevels.ERRO);
            dicl.Add("calibrating", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("cancelJob", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("carriageJam", Enum_AlertsLevels.ERRO);
            dicl.Add("closeDoorOrCover", Enum_AlertsLevels.ERRO);
            dicl.Add("closeTopCover", Enum_AlertsLevels.ERRO);
            dicl.Add("closeInkCover", Enum_AlertsLevels.ERRO);
            dicl.Add("copying", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("hardError", Enum_AlertsLevels.ERRO);
            dicl.Add("initializing", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("insertOrCloseTray2", Enum_AlertsLevels.ERRO);
            dicl.Add("inPowerSave", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("insufficientMemory", Enum_AlertsLevels.AVISO);
            dicl.Add("jamInPrinter", Enum_AlertsLevels.ERRO);
            dicl.Add("mediaTooShortToAutoDuplex", Enum_AlertsLevels.ERRO);
            dicl.Add("mediaTooLongToAutoDuplex", Enum_AlertsLevels.ERRO);
            dicl.Add("mediaTooShortToPrint", Enum_AlertsLevels.ERRO);
            dicl.Add("outputBinClosed", Enum_AlertsLevels.ERRO);
            dicl.Add("outputBinOpened", Enum_AlertsLevels.ERRO);
            dicl.Add("pickMotorStalled", Enum_AlertsLevels.ERRO);
            dicl.Add("primeMotorFailure", Enum_AlertsLevels.ERRO);
            dicl.Add("processing", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("pumpMotorStalled", Enum_AlertsLevels.ERRO);
            dicl.Add("ready", Enum_AlertsLevels.INFORMACAO);
            // A numeric key among the named ones behaves like any other entry; its position in the
            // list does not change the result.
            dicl.Add("65605", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("scannerAdfDoorOpen", Enum_AlertsLevels.AVISO);
            dicl.Add("scannerAdfJam", Enum_AlertsLevels.AVISO);
            dicl.Add("scannerError", Enum_AlertsLevels.ERRO);
            dicl.Add("scanProcessing", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("shuttingDown", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("65701", Enum_AlertsLevels.ERRO);
            dicl.Add("65573", Enum_AlertsLevels.ERRO);
            dicl.Add("65716", Enum_AlertsLevels.AVISO);
            dicl.Add("65717", Enum_AlertsLevels.AVISO);
            dicl.Add("trayEmpty", Enum_AlertsLevels.ERRO);
            dicl.Add("trayEmptyOrOpen", Enum_AlertsLevels.ERRO);
            dicl.Add("65789", Enum_AlertsLevels.ERRO);
            dicl.Add("unexpectedTypeInTray", Enum_AlertsLevels.ERRO);
            dicl.Add("65781", Enum_AlertsLevels.AVISO);
            dicl.Add("65780", Enum_AlertsLevels.AVISO);
            dicl.Add("65779", Enum_AlertsLevels.ERRO);
            dicl.Add("65778", Enum_AlertsLevels.AVISO);
            dicl.Add("65777", Enum_AlertsLevels.AVISO);
            dicl.Add("65737", Enum_AlertsLevels.AVISO);
            dicl.Add("65738", Enum_AlertsLevels.AVISO);
            dicl.Add("65739", Enum_AlertsLevels.AVISO);
            dicl.Add("65740", Enum_AlertsLevels.AVISO);
            dicl.Add("65741", Enum_AlertsLevels.ERRO);
            dicl.Add("65742", Enum_AlertsLevels.ERRO);
            dicl.Add("65743", Enum_AlertsLevels.ERRO);
            dicl.Add("65774", Enum_AlertsLevels.AVISO);
            dicl.Add("65744", Enum_AlertsLevels.AVISO);
            dicl.Add("65763", Enum_AlertsLevels.AVISO);
            dicl.Add("65767", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("65768", Enum_AlertsLevels.ERRO);
            dicl.Add("65536", Enum_AlertsLevels.ERRO);
            dicl.Add("65719", Enum_AlertsLevels.ERRO);
            dicl.Add("65762", Enum_AlertsLevels.ERRO);
            // Names containing "pentane" are separate keys from similar names without it. For
            // example, "mediaJamPentane" and "mediaJam" both give ERRO, but each is found only by
            // its own exact text.
            dicl.Add("mediaJamPentane", Enum_AlertsLevels.ERRO);
            dicl.Add("oopErrPentaneTray2", Enum_AlertsLevels.AVISO);
            dicl.Add("oopErrPentaneTray3", Enum_AlertsLevels.AVISO);
            dicl.Add("oopErrPentaneTrayMP", Enum_AlertsLevels.AVISO);
            dicl.Add("pentaneADFcannotPick", Enum_AlertsLevels.AVISO);
            dicl.Add("mediaTypeMismatch", Enum_AlertsLevels.ERRO);
            dicl.Add("pentaneTray3DoorOpen", Enum_AlertsLevels.ERRO);
            dicl.Add("oopErrRemovePrinted", Enum_AlertsLevels.ERRO);
            dicl.Add("pentaneStalagmite", Enum_AlertsLevels.AVISO);
            dicl.Add("pentaneTray2Missing", Enum_AlertsLevels.ERRO);
            dicl.Add("pentaneTray3Missing", Enum_AlertsLevels.ERRO);
            dicl.Add("pentaneSpittoonWarn1", Enum_AlertsLevels.AVISO);
            dicl.Add("pentaneSpittoonWarn2", Enum_AlertsLevels.AVISO);
            dicl.Add("pentaneSpittoonWarnFull", Enum_AlertsLevels.ERRO);
            dicl.Add("pentaneDuplexerMissing", Enum_AlertsLevels.ERRO);
            dicl.Add("pentaneLeftDoorOpen", Enum_AlertsLevels.ERRO);
            dicl.Add("pentaneInkDoorOpen", Enum_AlertsLevels.ERRO);
            dicl.Add("pentanePrintBarStall", Enum_AlertsLevels.ERRO);
            dicl.Add("pentaneClearOutTrayErr", Enum_AlertsLevels.AVISO);
            dicl.Add("pentaneClearOutTrayWarn", Enum_AlertsLevels.AVISO);
            // These keys append a number that is also listed as its own bare key with the same
            // level. "trayOpen65797" and "65797" both give ERRO, and "inputTrayFailed65628_65629"
            // matches the ERRO of "65628" and "65629". Changing one form without the other would
            // make the two disagree.
            dicl.Add("trayOpen65797", Enum_AlertsLevels.ERRO);
            dicl.Add("trayOpen65798", Enum_AlertsLevels.ERRO);
            dicl.Add("inputTrayFailed65628_65629", Enum_AlertsLevels.ERRO);
            dicl.Add("scanFail", Enum_AlertsLevels.ERRO);
            dicl.Add("prnErr", Enum_AlertsLevels.ERRO);
            dicl.Add("carStalled", Enum_AlertsLevels.ERRO);
            dicl.Add("doorOpen", Enum_AlertsLevels.ERRO);
            dicl.Add("memLowJobCancel", Enum_AlertsLevels.AVISO);
            dicl.Add("mediaJam", Enum_AlertsLevels.ERRO);
            dicl.Add("duplexMediaTooShort", Enum_AlertsLevels.ERRO);
            dicl.Add("duplexMediaTooLong", Enum_AlertsLevels.ERRO);
            dicl.Add("mediaTooShort", Enum_AlertsLevels.ERRO);
            dicl.Add("outputTrayClosed", Enum_AlertsLevels.ERRO);
            dicl.Add("inkSystemPumpFailed", Enum_AlertsLevels.ERRO);
            dicl.Add("rtcFailedCheckPQ", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("adfOpen", Enum_AlertsLevels.AVISO);
            dicl.Add("adfPaperJam", Enum_AlertsLevels.AVISO);
            dicl.Add("mediaMismatch", Enum_AlertsLevels.ERRO);
            // Variants of one name can differ in level. "mediaMismatch" gives ERRO, while
            // "mediaMismatchLarger" and "mediaMismatchSmaller" give AVISO, because each is a whole
            // key of its own.
            dicl.Add("mediaMismatchLarger", Enum_AlertsLevels.AVISO);
            dicl.Add("mediaMismatchSmaller", Enum_AlertsLevels.AVISO);
            dicl.Add("oopErr", Enum_AlertsLevels.ERRO);
            dicl.Add("oopErrSpecialMedia", Enum_AlertsLevels.ERRO);
            // Each "his" key repeats a numeric key listed above with the same level. For example,
            // "his65763" and "65763" both give AVISO, and "his65741" and "65741" both give ERRO.
            // Keeping each pair in step keeps both forms of a key reporting alike.
            dicl.Add("his65763", Enum_AlertsLevels.AVISO);
            dicl.Add("his65744", Enum_AlertsLevels.AVISO);
            dicl.Add("his65741", Enum_AlertsLevels.ERRO);
            dicl.Add("his65739", Enum_AlertsLevels.AVISO);
            dicl.Add("his65737", Enum_AlertsLevels.AVISO);
            dicl.Add("his65738", Enum_AlertsLevels.AVISO);
            dicl.Add("his65740", Enum_AlertsLevels.AVISO);
            dicl.Add("his65742", Enum_AlertsLevels.ERRO);
            dicl.Add("his65743", Enum_AlertsLevels.ERRO);
            dicl.Add("his65774", Enum_AlertsLevels.AVISO);
            dicl.Add("his65767", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("his65768", Enum_AlertsLevels.ERRO);
            dicl.Add("phaMissingOrFail", Enum_AlertsLevels.ERRO);
            dicl.Add("phaFailures", Enum_AlertsLevels.ERRO);
            // The eight numeric keys from "65801" through "65773" in this run each have a "his"
            // twin further down with the same level. For example, "65801" and "his65801" both give
            // AVISO.
            dicl.Add("65801", Enum_AlertsLevels.AVISO);
            dicl.Add("65802", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("65794", Enum_AlertsLevels.AVISO);
            dicl.Add("65764", Enum_AlertsLevels.AVISO);
            dicl.Add("65765", Enum_AlertsLevels.ERRO);
            dicl.Add("65772", Enum_AlertsLevels.AVISO);
            dicl.Add("65766", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("65773", Enum_AlertsLevels.ERRO);
            dicl.Add("65770", Enum_AlertsLevels.ERRO);
            dicl.Add("65769", Enum_AlertsLevels.ERRO);
            dicl.Add("65538", Enum_AlertsLevels.ERRO);
            dicl.Add("65537", Enum_AlertsLevels.ERRO);
            dicl.Add("65589", Enum_AlertsLevels.ERRO);
            dicl.Add("65690", Enum_AlertsLevels.ERRO);
            dicl.Add("65671", Enum_AlertsLevels.ERRO);
            dicl.Add("65699", Enum_AlertsLevels.ERRO);
            dicl.Add("antiTheftEnabledSupplyDetected", Enum_AlertsLevels.ERRO);
            // "counterFeitOrUsed" further down uses a capital F, while these keys use
            // "Counterfeit". Because matching is case-sensitive, each spelling must be reported
            // exactly as written to be found.
            dicl.Add("cartridgeAltered", Enum_AlertsLevels.AVISO);
            dicl.Add("cartridgeCounterfeit", Enum_AlertsLevels.AVISO);
            dicl.Add("cartridgeCounterfeitQuestion", Enum_AlertsLevels.AVISO);
            dicl.Add("cartridgeEmpty", Enum_AlertsLevels.ERRO);
            dicl.Add("cartridgeExpired", Enum_AlertsLevels.AVISO);
            dicl.Add("cartridgeFailure", Enum_AlertsLevels.ERRO);
            dicl.Add("cartridgeInWrongOrder", Enum_AlertsLevels.ERRO);
            // The bare "cartridgeLow" and its three suffixed forms all give INFORMACAO. Each
            // suffixed key is looked up on its own, so a reported "cartridgeLow65681" hits its own
            // entry, not the bare one.
            dicl.Add("cartridgeLow", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("cartridgeLow65681", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("cartridgeLow65682", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("cartridgeLow65698", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("cartridgeNearlyExpired", Enum_AlertsLevels.AVISO);
            dicl.Add("cartridgeRefilled", Enum_AlertsLevels.AVISO);
            dicl.Add("cartridgeVeryLow", Enum_AlertsLevels.AVISO);
            dicl.Add("65561", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("65684", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("incompatibleConsumable", Enum_AlertsLevels.ERRO);
            dicl.Add("inkTooLowToPrime", Enum_AlertsLevels.AVISO);
            dicl.Add("inReserveMode", Enum_AlertsLevels.AVISO);
            // The suffixed reserve-mode keys don't share one level. "inReserveMode65783" gives
            // AVISO, but "inReserveMode65785" gives ERRO, and the bare "inReserveMode" gives
            // AVISO. A suffixed key never falls back to the bare one.
            dicl.Add("inReserveMode65783", Enum_AlertsLevels.AVISO);
            dicl.Add("inReserveMode65784", Enum_AlertsLevels.AVISO);
            dicl.Add("inReserveMode65785", Enum_AlertsLevels.ERRO);
            dicl.Add("inReserveMode65786", Enum_AlertsLevels.ERRO);
            dicl.Add("inReserveMode65691", Enum_AlertsLevels.AVISO);
            dicl.Add("inReserveMode65692", Enum_AlertsLevels.AVISO);
            dicl.Add("inReserveMode65618", Enum_AlertsLevels.ERRO);
            dicl.Add("inReserveMode65619", Enum_AlertsLevels.ERRO);
            dicl.Add("inReserveMode65696", Enum_AlertsLevels.ERRO);
            dicl.Add("inReserveMode65697", Enum_AlertsLevels.ERRO);
            dicl.Add("insertNonSETUPCartridge", Enum_AlertsLevels.ERRO);
            dicl.Add("insertSETUPCartridge", Enum_AlertsLevels.ERRO);
            dicl.Add("nonHPSupplyDetected", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("65539", Enum_AlertsLevels.ERRO);
            dicl.Add("65674", Enum_AlertsLevels.ERRO);
            dicl.Add("65782", Enum_AlertsLevels.ERRO);
            dicl.Add("sehoAtInsertion", Enum_AlertsLevels.AVISO);
            dicl.Add("65541", Enum_AlertsLevels.ERRO);
            dicl.Add("shaidElectricalFailure", Enum_AlertsLevels.ERRO);
            dicl.Add("shaidCalibrationCounterFailure", Enum_AlertsLevels.AVISO);
            dicl.Add("startupRoutineFailed", Enum_AlertsLevels.ERRO);
            dicl.Add("supplyForwardIncompatible", Enum_AlertsLevels.ERRO);
            dicl.Add("supplyUpgradeFailed", Enum_AlertsLevels.ERRO);
            dicl.Add("supplyUpgradeSuccess", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("usedConsumable", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("warnOnAnyInkMissing", Enum_AlertsLevels.ERRO);
            // The second "his" group mirrors the eight numeric keys from "65801" through "65773"
            // with matching levels. For example, "his65765" and "65765" both give ERRO.
            dicl.Add("his65801", Enum_AlertsLevels.AVISO);
            dicl.Add("his65802", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("his65794", Enum_AlertsLevels.AVISO);
            dicl.Add("his65764", Enum_AlertsLevels.AVISO);
            dicl.Add("his65765", Enum_AlertsLevels.ERRO);
            dicl.Add("his65772", Enum_AlertsLevels.AVISO);
            dicl.Add("his65766", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("his65773", Enum_AlertsLevels.ERRO);
            // Short names from here on are independent keys too. "missing" and "missingOrDamaged"
            // both give ERRO only because each is listed; one being a prefix of the other has no
            // effect.
            dicl.Add("cartProblem", Enum_AlertsLevels.ERRO);
            dicl.Add("missing", Enum_AlertsLevels.ERRO);
            dicl.Add("missingOrDamaged", Enum_AlertsLevels.ERRO);
            dicl.Add("hostUpgradeFailed", Enum_AlertsLevels.ERRO);
            dicl.Add("antiTheftInkDetect", Enum_AlertsLevels.ERRO);
            dicl.Add("counterFeitOrUsed", Enum_AlertsLevels.AVISO);
            dicl.Add("depleted", Enum_AlertsLevels.ERRO);
            dicl.Add("expired", Enum_AlertsLevels.AVISO);
            dicl.Add("inkCartFail", Enum_AlertsLevels.ERRO);
            dicl.Add("wrongSlot", Enum_AlertsLevels.ERRO);
            // "loi" gives INFORMACAO and "vloi" gives AVISO. These short keys must match exactly,
            // so any extra text in a reported key finds no entry.
            dicl.Add("loi", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("nearlyExpired", Enum_AlertsLevels.AVISO);
            dicl.Add("vloi", Enum_AlertsLevels.AVISO);
            dicl.Add("genuineHP", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("notIntendedForUse", Enum_AlertsLevels.ERRO);
            dicl.Add("notEnufInkForStartup", Enum_AlertsLevels.AVISO);
            dicl.Add("reservedMode", Enum_AlertsLevels.AVISO);
            dicl.Add("insertTrade", Enum_AlertsLevels.ERRO);
            dicl.Add("insertHost", Enum_AlertsLevels.ERRO);
            dicl.Add("nonHPInstalled", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("ink", Enum_AlertsLevels.ERRO);
            dicl.Add("mayBeEmpty", Enum_AlertsLevels.AVISO);
            dicl.Add("prnFail", Enum_AlertsLevels.ERRO);
            dicl.Add("shaidFailureElectrical", Enum_AlertsLevels.ERRO);
            dicl.Add("shaidFailureNoOOI", Enum_AlertsLevels.AVISO);
            dicl.Add("misInstalledInk", Enum_AlertsLevels.ERRO);
            dicl.Add("oldGenCartridge", Enum_AlertsLevels.ERRO);
            dicl.Add("supplyUpgradeProblem", Enum_AlertsLevels.ERRO);
            dicl.Add("prevUsedHPCart", Enum_AlertsLevels.INFORMACAO);
            dicl.Add("sacm", Enum_AlertsLevels.ERRO);

            // Every value in the table is INFORMACAO, AVISO or ERRO, so a caller reading levels
            // from it only ever gets these three.
            return dicl;
        }
    }
}
