/*
 * Builds a fixed lookup table, inside a partial class, that maps status codes read from a device
 * to message keys. Keys come in two forms, numeric strings and word identifiers, and many keys
 * share one value, so the table maps many to one. The private static method creates a new
 * Dictionary on each call, so no state is kept or shared between calls. Lookups use the default
 * string comparer, which is ordinal and case-sensitive, so a key must match exactly, including any
 * digits appended to a word.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public partial class HPOfficeJet6500 : IHPCounterBehavior, IHPSupplyBehavior
    {
        /// <summary>
        /// Fills the table with one Add call per entry, in the order written. Add throws
        /// ArgumentException when a key is already present, so a repeated key anywhere below makes
        /// the whole method throw and return no table. Being private and static, it is reachable
        /// only from members of this class, including its other partial parts.
        /// </summary>
        private static Dictionary<string, string> GetCodigoId()
        {
            // Created with no capacity or comparer, so it grows as entries are added, and keys
            // differing in case or spacing, such as "65809" and " 65809", count as distinct.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // Values need not be unique: looking up "65809" or "65810" both yield
            // "paperSensorMismatch", so the table cannot be inverted without losing keys.
            dictionary.Add("65809", "paperSensorMismatch");
            dictionary.Add("65810", "paperSensorMismatch");
            dictionary.Add("65703", "mediaJamPentane");
            dictionary.Add("65728", "oopErrPentaneTray2");
            dictionary.Add("65729", "oopErrPentaneTray3");
            dictionary.Add("65730", "oopErrPentaneTrayMP");
            dictionary.Add("65747", "pentaneADFcannotPick");
            dictionary.Add("65746", "mediaTypeMismatch");
            dictionary.Add("65760", "pentaneTray3DoorOpen");
            dictionary.Add("65757", "oopErrRemovePrinted");
            dictionary.Add("65751", "pentaneStalagmite");
            dictionary.Add("65709", "pentaneTray2Missing");
            dictionary.Add("65734", "pentaneTray3Missing");
            dictionary.Add("65710", "pentaneSpittoonWarn1");
            dictionary.Add("65711", "pentaneSpittoonWarn2");
            dictionary.Add("65712", "pentaneSpittoonWarnFull");
            dictionary.Add("65713", "pentaneDuplexerMissing");
            dictionary.Add("65724", "pentaneLeftDoorOpen");
            dictionary.Add("65725", "pentaneInkDoorOpen");
            dictionary.Add("65726", "pentanePrintBarStall");
            dictionary.Add("65723", "pentaneClearOutTrayErr");
            dictionary.Add("65731", "pentaneClearOutTrayWarn");
            // Some values repeat the key's digits, as "65797" gives "trayOpen65797", while "65628"
            // and "65629" below both give one value that names both numbers.
            dictionary.Add("65797", "trayOpen65797");
            dictionary.Add("65798", "trayOpen65798");
            dictionary.Add("65628", "inputTrayFailed65628_65629");
            dictionary.Add("65629", "inputTrayFailed65628_65629");
            dictionary.Add("65634", "scanFail");
            dictionary.Add("65630", "prnErr");
            dictionary.Add("65631", "prnErr");
            dictionary.Add("65570", "mediaTooShort");
            dictionary.Add("65901", "pageWideTray4Missing");
            dictionary.Add("65902", "pageWideTray4CleanoutDoorOpen");
            // Word keys start here, mixed among numeric keys; where an entry sits has no effect on
            // lookup, which goes by key alone.
            dictionary.Add("badDuplexerConnection", "prnErr");
            dictionary.Add("carriageJam", "carStalled");
            dictionary.Add("closeDoorOrCover", "doorOpen");
            dictionary.Add("hardError", "prnErr");
            dictionary.Add("insertOrCloseTray", "pageWideTray4Missing");
            dictionary.Add("insufficientMemory", "memLowJobCancel");
            dictionary.Add("jamInPrinter", "mediaJam");
            dictionary.Add("mediaTooShortToAutoDuplex", "duplexMediaTooShort");
            dictionary.Add("mediaTooLongToAutoDuplex", "duplexMediaTooLong");
            dictionary.Add("mediaTooShortToPrint", "mediaTooShort");
            dictionary.Add("outputBinClosed", "outputTrayClosed");
            dictionary.Add("pickMotorStalled", "prnErr");
            dictionary.Add("primeMotorFailure", "inkSystemPumpFailed");
            dictionary.Add("pumpMotorStalled", "prnErr");
            // A numeric key placed among word keys is looked up like any other, since position
            // carries no meaning.
            dictionary.Add("65605", "rtcFailedCheckPQ");
            dictionary.Add("scannerAdfDoorOpen", "adfOpen");
            dictionary.Add("scannerAdfJam", "adfPaperJam");
            dictionary.Add("scannerError", "scanFail");
            dictionary.Add("65701", "mediaMismatch");
            dictionary.Add("65573", "mediaMismatch");
            dictionary.Add("65905", "mediaMismatch");
            dictionary.Add("65716", "mediaMismatchLarger");
            dictionary.Add("65717", "mediaMismatchSmaller");
            dictionary.Add("65888", "TriptaneLimtaneOOP");
            dictionary.Add("sizeMismatchInTray", "mediaMismatch");
            dictionary.Add("trayEmptyOrOpen", "oopErr");
            dictionary.Add("65789", "oopErrSpecialMedia");
            dictionary.Add("unexpectedTypeInTray", "mediaMismatch");
            // The digits in a value need not match its key: "65781" yields "his65763", and "65763"
            // further down yields the same value, so two keys reach one message.
            dictionary.Add("65781", "his65763");
            dictionary.Add("65780", "his65744");
            dictionary.Add("65779", "his65741");
            dictionary.Add("65778", "his65739");
            dictionary.Add("65777", "his65737");
            dictionary.Add("65737", "his65737");
            dictionary.Add("65738", "his65738");
            dictionary.Add("65739", "his65739");
            dictionary.Add("65740", "his65740");
            dictionary.Add("65741", "his65741");
            dictionary.Add("65742", "his65742");
            dictionary.Add("65743", "his65743");
            dictionary.Add("65774", "his65774");
            dictionary.Add("65744", "his65744");
            dictionary.Add("65763", "his65763");
            dictionary.Add("65767", "his65767");
            dictionary.Add("65768", "his65768");
            dictionary.Add("65536", "phaMissingOrFail");
            dictionary.Add("65719", "phaMissingOrFail");
            dictionary.Add("65762", "phaFailures");
            dictionary.Add("65845", "his65845");
            dictionary.Add("65849", "his65849");
            dictionary.Add("65850", "his65850");
            // Numeric and word keys can converge on one value: "65907", "printerFailure",
            // "printerError" and "shaidOOITooEarlyFailure" all yield "printerFailureErrorCode".
            dictionary.Add("65907", "printerFailureErrorCode");
            dictionary.Add("65935", "problemPrintSysErrCode");
            dictionary.Add("printerFailure", "printerFailureErrorCode");
            dictionary.Add("printerError", "printerFailureErrorCode");
            dictionary.Add("shaidOOITooEarlyFailure", "printerFailureErrorCode");
            dictionary.Add("65800", "shaidFailureOoiTooEarly");
            dictionary.Add("65801", "his65801");
            dictionary.Add("65802", "his65802");
            dictionary.Add("65794", "his65794");
            dictionary.Add("65764", "his65764");
            dictionary.Add("65765", "his65765");
            // Here "65808" and "65772" both yield "his65772", another case where only one key's
            // digits appear in the value.
            dictionary.Add("65808", "his65772");
            dictionary.Add("65772", "his65772");
            dictionary.Add("65766", "his65766");
            dictionary.Add("65773", "his65773");
            dictionary.Add("65770", "cartProblem");
            dictionary.Add("65769", "missing");
            dictionary.Add("65538", "cartProblem");
            dictionary.Add("65537", "missing");
            dictionary.Add("65589", "missingOrDamaged");
            dictionary.Add("65690", "missingOrDamaged");
            dictionary.Add("65671", "hostUpgradeFailed");
            dictionary.Add("65699", "hostUpgradeFailed");
            // Word keys continue; each is matched as a whole string, so a key with extra text or
            // different case finds no entry.
            dictionary.Add("antiTheftEnabledSupplyDetected", "antiTheftInkDetect");
            dictionary.Add("cartridgeCounterfeit", "counterFeitOrUsed");
            dictionary.Add("cartridgeCounterfeitQuestion", "counterFeitOrUsed");
            dictionary.Add("cartridgeEmpty", "depleted");
            dictionary.Add("cartridgeExpired", "expired");
            dictionary.Add("cartridgeFailure", "inkCartFail");
            dictionary.Add("cartridgeInWrongOrder", "wrongSlot");
            // Word keys with appended digits are separate entries: "cartridgeLow",
            // "cartridgeLow65681", "cartridgeLow65682" and "cartridgeLow65698" all yield "loi",
            // but another suffix matches none of them.
            dictionary.Add("cartridgeLow", "loi");
            dictionary.Add("cartridgeLow65681", "loi");
            dictionary.Add("cartridgeLow65682", "loi");
            dictionary.Add("cartridgeLow65698", "loi");
            dictionary.Add("cartridgeNearlyExpired", "nearlyExpired");
            dictionary.Add("cartridgeRefilled", "counterFeitOrUsed");
            dictionary.Add("cartridgeVeryLow", "vloi");
            // "65669" gives "lo" and "65698" further down gives the same, while "cartridgeLow"
            // above gives "loi"; the values differ even where keys look related, so each must be
            // read as written.
            dictionary.Add("65669", "lo");
            dictionary.Add("65672", "vlo");
            dictionary.Add("65561", "genuineHP");
            dictionary.Add("65684", "genuineHP");
            dictionary.Add("65862", "genuineHP");
            dictionary.Add("65912", "safe_mode_enabled_warning");
            dictionary.Add("65916", "vlo");
            dictionary.Add("65926", "genuineHPOnly");
            dictionary.Add("incompatibleConsumable", "notIntendedForUse");
            dictionary.Add("inkTooLowToPrime", "notEnufInkForStartup");
            // Eleven keys, the bare "inReserveMode" and ten with numeric suffixes, all yield
            // "reservedMode".
            dictionary.Add("inReserveMode", "reservedMode");
            dictionary.Add("inReserveMode65783", "reservedMode");
            dictionary.Add("inReserveMode65784", "reservedMode");
            dictionary.Add("inReserveMode65785", "reservedMode");
            dictionary.Add("inReserveMode65786", "reservedMode");
            dictionary.Add("inReserveMode65691", "reservedMode");
            dictionary.Add("inReserveMode65692", "reservedMode");
            dictionary.Add("inReserveMode65618", "reservedMode");
            dictionary.Add("inReserveMode65619", "reservedMode");
            dictionary.Add("inReserveMode65696", "reservedMode");
            dictionary.Add("inReserveMode65697", "reservedMode");
            dictionary.Add("insertNonSETUPCartridge", "insertTrade");
            dictionary.Add("insertSETUPCartridge", "insertHost");
            dictionary.Add("nonHPSupplyDetected", "nonHPInstalled");
            // These three numeric keys yield "depleted", the same value the word key
            // "cartridgeEmpty" maps to above.
            dictionary.Add("65539", "depleted");
            dictionary.Add("65674", "depleted");
            dictionary.Add("65782", "depleted");
            dictionary.Add("sehoAtInsertion", "mayBeEmpty");
            dictionary.Add("65541", "prnFail");
            dictionary.Add("shaidElectricalFailure", "shaidFailureElectricalNoInk");
            dictionary.Add("shaidCalibrationCounterFailure", "shaidFailureNoOOI");
            dictionary.Add("startupRoutineFailed", "misInstalledInk");
            dictionary.Add("supplyForwardIncompatible", "oldGenCartridge");
            dictionary.Add("supplyUpgradeFailed", "supplyUpgradeProblem");
            // Key and value are the same text, so a lookup of "supplyUpgradeSuccess" returns it
            // unchanged.
            dictionary.Add("supplyUpgradeSuccess", "supplyUpgradeSuccess");
            dictionary.Add("usedConsumable", "prevUsedHPCart");
            dictionary.Add("65542", "cartFail");
            dictionary.Add("65602", "notFullEnufForStartup");
            dictionary.Add("65611", "shaidFailureNoOOINoInk");
            dictionary.Add("65675", "cartFail");
            dictionary.Add("65698", "lo");
            // From here to the last numeric entry each value repeats its own key's digits, e.g.
            // "65790" gives "his65790".
            dictionary.Add("65790", "his65790");
            dictionary.Add("65791", "his65791");
            dictionary.Add("65792", "his65792");
            dictionary.Add("65844", "his65844");
            dictionary.Add("65846", "his65846");
            dictionary.Add("65847", "his65847");
            dictionary.Add("65848", "his65848");
            dictionary.Add("65851", "his65851");
            dictionary.Add("65858", "his65858");
            dictionary.Add("65859", "his65859");
            dictionary.Add("65860", "his65860");
            dictionary.Add("65863", "his65863");
            dictionary.Add("65864", "his65864");
            dictionary.Add("65904", "his65904");
            dictionary.Add("65939", "his65939");
            // The only entry whose value is "sacm"; no other key reaches it.
            dictionary.Add("warnOnAnyInkMissing", "sacm");
            // The caller receives a new instance it may alter without affecting the table built by
            // any later call.
            return dictionary;
        }
    }
}
