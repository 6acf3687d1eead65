/*
 * Builds a string-to-string lookup table for the HPPageWidePro477dw partial class, which
 * implements IHPCounterBehavior and IHPSupplyBehavior. Keys come in two forms, digit strings and
 * camelCase words, and several keys share one value, so the table folds many inputs into fewer
 * output identifiers. No state is kept between calls: each call to GetCodigoId fills a new
 * Dictionary from fixed literals and hands it to the caller.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public partial class HPPageWidePro477dw : IHPCounterBehavior, IHPSupplyBehavior
    {
        /// <summary>
        /// Because the method is private and static, only code in this partial class can call it,
        /// and it needs no instance. A new Dictionary is allocated and filled on every call, so a
        /// caller that looks up many keys should keep the returned instance rather than call again
        /// for each lookup. Changes a caller makes to the returned dictionary do not carry over to
        /// later calls.
        /// </summary>
        private static Dictionary<String, String> GetCodigoId()
        {
            // The dictionary uses the default comparer, so lookups are ordinal and case-sensitive:
            // "scannerError" matches but "ScannerError" does not, and a digit key must match
            // exactly, with no leading zeros or spaces. Add throws ArgumentException when the key
            // already exists, so a new entry needs a key that appears nowhere else in this list.
            // Reusing a value is allowed.
            Dictionary<String, String> codigoId = new Dictionary<String, String>();
            // Keys are compared as text, not as numbers, so a caller holding the number 65809 must
            // turn it into the string "65809" before looking it up. Here both "65809" and "65810"
            // give the same value.
            codigoId.Add("65809", "paperSensorMismatch");
            codigoId.Add("65810", "paperSensorMismatch");
            codigoId.Add("65703", "mediaJamPentane");
            codigoId.Add("65728", "oopErrPentaneTray2");
            codigoId.Add("65729", "oopErrPentaneTray3");
            codigoId.Add("65730", "oopErrPentaneTrayMP");
            codigoId.Add("65747", "pentaneADFcannotPick");
            codigoId.Add("65746", "mediaTypeMismatch");
            codigoId.Add("65760", "pentaneTray3DoorOpen");
            codigoId.Add("65757", "oopErrRemovePrinted");
            codigoId.Add("65751", "pentaneStalagmite");
            codigoId.Add("65709", "pentaneTray2Missing");
            codigoId.Add("65734", "pentaneTray3Missing");
            codigoId.Add("65710", "pentaneSpittoonWarn1");
            codigoId.Add("65711", "pentaneSpittoonWarn2");
            codigoId.Add("65712", "pentaneSpittoonWarnFull");
            codigoId.Add("65713", "pentaneDuplexerMissing");
            codigoId.Add("65724", "pentaneLeftDoorOpen");
            codigoId.Add("65725", "pentaneInkDoorOpen");
            codigoId.Add("65726", "pentanePrintBarStall");
            codigoId.Add("65723", "pentaneClearOutTrayErr");
            codigoId.Add("65731", "pentaneClearOutTrayWarn");
            codigoId.Add("65797", "trayOpen65797");
            codigoId.Add("65798", "trayOpen65798");
            // Two adjacent digit keys map to one value whose name spells out both of them.
            codigoId.Add("65628", "inputTrayFailed65628_65629");
            codigoId.Add("65629", "inputTrayFailed65628_65629");
            codigoId.Add("65634", "scanFail");
            codigoId.Add("65630", "prnErr");
            codigoId.Add("65631", "prnErr");
            codigoId.Add("65570", "mediaTooShort");
            codigoId.Add("65901", "pageWideTray4Missing");
            codigoId.Add("65902", "pageWideTray4CleanoutDoorOpen");

            // From here on the table mixes word keys with digit keys. For example, "hardError",
            // "pickMotorStalled" and "pumpMotorStalled" all resolve to "prnErr", the same value
            // that "65630" and "65631" give above.
            codigoId.Add("badDuplexerConnection", "prnErr");
            codigoId.Add("carriageJam", "carStalled");
            codigoId.Add("closeDoorOrCover", "doorOpen");
            codigoId.Add("hardError", "prnErr");
            codigoId.Add("insertOrCloseTray", "pageWideTray4Missing");
            codigoId.Add("insufficientMemory", "memLowJobCancel");
            codigoId.Add("jamInPrinter", "mediaJam");
            codigoId.Add("mediaTooShortToAutoDuplex", "duplexMediaTooShort");
            codigoId.Add("mediaTooLongToAutoDuplex", "duplexMediaTooLong");
            codigoId.Add("mediaTooShortToPrint", "mediaTooShort");
            codigoId.Add("outputBinClosed", "outputTrayClosed");
            codigoId.Add("pickMotorStalled", "prnErr");
            codigoId.Add("primeMotorFailure", "inkSystemPumpFailed");
            codigoId.Add("pumpMotorStalled", "prnErr");
            // This digit key sits among the word keys. The order of Add calls does not affect
            // lookups, so an entry can be placed anywhere in the list.
            codigoId.Add("65605", "rtcFailedCheckPQ");
            codigoId.Add("scannerAdfDoorOpen", "adfOpen");
            codigoId.Add("scannerAdfJam", "adfPaperJam");
            codigoId.Add("scannerError", "scanFail");
            codigoId.Add("65701", "mediaMismatch");
            codigoId.Add("65573", "mediaMismatch");
            codigoId.Add("65905", "mediaMismatch");
            codigoId.Add("65716", "mediaMismatchLarger");
            codigoId.Add("65717", "mediaMismatchSmaller");
            codigoId.Add("65888", "TriptaneLimtaneOOP");
            codigoId.Add("sizeMismatchInTray", "mediaMismatch");
            codigoId.Add("trayEmptyOrOpen", "oopErr");
            codigoId.Add("65789", "oopErrSpecialMedia");
            codigoId.Add("unexpectedTypeInTray", "mediaMismatch");

            // Many values are "his" followed by digits. Usually the digits equal the key, but not
            // always: "65781" gives "his65763", the same value that key "65763" gives further
            // down, so two keys land on one value.
            codigoId.Add("65781", "his65763");
            codigoId.Add("65780", "his65744");
            codigoId.Add("65779", "his65741");
            codigoId.Add("65778", "his65739");
            codigoId.Add("65777", "his65737");
            codigoId.Add("65737", "his65737");
            codigoId.Add("65738", "his65738");
            codigoId.Add("65739", "his65739");
            codigoId.Add("65740", "his65740");
            codigoId.Add("65741", "his65741");
            codigoId.Add("65742", "his65742");
            codigoId.Add("65743", "his65743");
            codigoId.Add("65774", "his65774");
            codigoId.Add("65744", "his65744");
            codigoId.Add("65763", "his65763");
            codigoId.Add("65767", "his65767");
            codigoId.Add("65768", "his65768");
            codigoId.Add("65536", "phaMissingOrFail");
            codigoId.Add("65719", "phaMissingOrFail");
            codigoId.Add("65762", "phaFailures");
            codigoId.Add("65845", "his65845");
            codigoId.Add("65849", "his65849");
            codigoId.Add("65850", "his65850");
            codigoId.Add("65907", "printerFailureErrorCode");
            codigoId.Add("65935", "problemPrintSysErrCode");
            codigoId.Add("printerFailure", "printerFailureErrorCode");
            codigoId.Add("printerError", "printerFailureErrorCode");
            codigoId.Add("shaidOOITooEarlyFailure", "printerFailureErrorCode");
            codigoId.Add("65800", "shaidFailureOoiTooEarly");
            codigoId.Add("65801", "his65801");
            codigoId.Add("65802", "his65802");
            codigoId.Add("65794", "his65794");
            codigoId.Add("65764", "his65764");
            codigoId.Add("65765", "his65765");
            // Both "65808" and "65772" resolve to "his65772", so the digits in a value do not
            // always match its key.
            codigoId.Add("65808", "his65772");
            codigoId.Add("65772", "his65772");
            codigoId.Add("65766", "his65766");
            codigoId.Add("65773", "his65773");
            // Digit keys and word keys in this part share values with each other. For example,
            // "65539", "65674", "65782" and "cartridgeEmpty" all give "depleted".
            codigoId.Add("65770", "cartProblem");
            codigoId.Add("65769", "missing");
            codigoId.Add("65538", "cartProblem");
            codigoId.Add("65537", "missing");
            codigoId.Add("65589", "missingOrDamaged");
            codigoId.Add("65690", "missingOrDamaged");
            codigoId.Add("65671", "hostUpgradeFailed");
            codigoId.Add("65699", "hostUpgradeFailed");
            codigoId.Add("antiTheftEnabledSupplyDetected", "antiTheftInkDetect");
            codigoId.Add("cartridgeCounterfeit", "counterFeitOrUsed");
            codigoId.Add("cartridgeCounterfeitQuestion", "counterFeitOrUsed");
            codigoId.Add("cartridgeEmpty", "depleted");
            codigoId.Add("cartridgeExpired", "expired");
            codigoId.Add("cartridgeFailure", "inkCartFail");
            codigoId.Add("cartridgeInWrongOrder", "wrongSlot");
            // Some word keys carry a digit suffix, such as "cartridgeLow65681". These are separate
            // keys from "cartridgeLow", and all four give "loi". Lookup does not strip the suffix,
            // so a caller must build the exact combined string.
            codigoId.Add("cartridgeLow", "loi");
            codigoId.Add("cartridgeLow65681", "loi");
            codigoId.Add("cartridgeLow65682", "loi");
            codigoId.Add("cartridgeLow65698", "loi");
            codigoId.Add("cartridgeNearlyExpired", "nearlyExpired");
            codigoId.Add("cartridgeRefilled", "counterFeitOrUsed");
            codigoId.Add("cartridgeVeryLow", "vloi");
            codigoId.Add("65669", "lo");
            codigoId.Add("65672", "vlo");
            codigoId.Add("65561", "genuineHP");
            codigoId.Add("65684", "genuineHP");
            codigoId.Add("65862", "genuineHP");
            codigoId.Add("65912", "safe_mode_enabled_warning");
            codigoId.Add("65916", "vlo");
            codigoId.Add("65926", "genuineHPOnly");
            codigoId.Add("incompatibleConsumable", "notIntendedForUse");
            codigoId.Add("inkTooLowToPrime", "notEnufInkForStartup");
            // Eleven keys, the bare word plus ten suffixed forms, all resolve to "reservedMode".
            codigoId.Add("inReserveMode", "reservedMode");
            codigoId.Add("inReserveMode65783", "reservedMode");
            codigoId.Add("inReserveMode65784", "reservedMode");
            codigoId.Add("inReserveMode65785", "reservedMode");
            codigoId.Add("inReserveMode65786", "reservedMode");
            codigoId.Add("inReserveMode65691", "reservedMode");
            codigoId.Add("inReserveMode65692", "reservedMode");
            codigoId.Add("inReserveMode65618", "reservedMode");
            codigoId.Add("inReserveMode65619", "reservedMode");
            codigoId.Add("inReserveMode65696", "reservedMode");
            codigoId.Add("inReserveMode65697", "reservedMode");
            codigoId.Add("insertNonSETUPCartridge", "insertTrade");
            codigoId.Add("insertSETUPCartridge", "insertHost");
            codigoId.Add("nonHPSupplyDetected", "nonHPInstalled");
            codigoId.Add("65539", "depleted");
            codigoId.Add("65674", "depleted");
            codigoId.Add("65782", "depleted");
            codigoId.Add("sehoAtInsertion", "mayBeEmpty");
            codigoId.Add("65541", "prnFail");
            codigoId.Add("shaidElectricalFailure", "shaidFailureElectricalNoInk");
            codigoId.Add("shaidCalibrationCounterFailure", "shaidFailureNoOOI");
            codigoId.Add("startupRoutineFailed", "misInstalledInk");
            codigoId.Add("supplyForwardIncompatible", "oldGenCartridge");
            codigoId.Add("supplyUpgradeFailed", "supplyUpgradeProblem");
            // A key may equal its own value, as "supplyUpgradeSuccess" does here.
            codigoId.Add("supplyUpgradeSuccess", "supplyUpgradeSuccess");
            codigoId.Add("usedConsumable", "prevUsedHPCart");
            codigoId.Add("65542", "cartFail");
            codigoId.Add("65602", "notFullEnufForStartup");
            codigoId.Add("65611", "shaidFailureNoOOINoInk");
            codigoId.Add("65675", "cartFail");
            codigoId.Add("65698", "lo");
            codigoId.Add("65790", "his65790");
            codigoId.Add("65791", "his65791");
            codigoId.Add("65792", "his65792");
            codigoId.Add("65844", "his65844");
            codigoId.Add("65846", "his65846");
            codigoId.Add("65847", "his65847");
            codigoId.Add("65848", "his65848");
            codigoId.Add("65851", "his65851");
            codigoId.Add("65858", "his65858");
            codigoId.Add("65859", "his65859");
            codigoId.Add("65860", "his65860");
            codigoId.Add("65863", "his65863");
            codigoId.Add("65864", "his65864");
            codigoId.Add("65904", "his65904");
            codigoId.Add("65939", "his65939");
            // This is the last entry, and the dictionary returned below holds every pair added
            // above. Looking up a key that is absent makes the indexer throw KeyNotFoundException,
            // while TryGetValue returns false instead.
            codigoId.Add("warnOnAnyInkMissing", "sacm");
            return codigoId;
        }
    }
}
