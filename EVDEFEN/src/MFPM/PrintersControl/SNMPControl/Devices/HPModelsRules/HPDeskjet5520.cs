/*
 * Builds a lookup table for the HPDeskjet5520 class that turns a device status key into a message
 * identifier string. The keys come in two forms, decimal numeric codes and camelCase event names,
 * and both forms sit in the same dictionary. Many keys share one identifier, so the table only
 * works in one direction, from key to identifier. The table is rebuilt on every call and holds no
 * shared state, so a caller may change the returned dictionary without affecting later calls.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public partial class HPDeskjet5520 : IHPCounterBehavior, IHPSupplyBehavior
    {
        /// <summary>
        /// Each call allocates and fills a new dictionary, so a caller that looks up often pays the
        /// full build each time unless it keeps the result. Lookups use the default string
        /// comparer, which is case-sensitive and exact: "65809" matches, but " 65809" or
        /// "CarriageJam" does not.
        /// </summary>
        private static Dictionary<string, string> GetCodigoId()
        {
            // Dictionary.Add throws ArgumentException when a key is already present, so adding a
            // key that appears anywhere below makes every call to this method throw. Search the
            // whole list before adding or renaming a key.
            Dictionary<string, string> dictCodigoId = new Dictionary<string, string>();
            // Two numeric codes can share one identifier, as 65809 and 65810 do here, because only
            // the key has to be unique and the value does not.
            dictCodigoId.Add("65809", "paperSensorMismatch");
            dictCodigoId.Add("65810", "paperSensorMismatch");
            dictCodigoId.Add("65703", "mediaJamPentane");
            dictCodigoId.Add("65728", "oopErrPentaneTray2");
            dictCodigoId.Add("65729", "oopErrPentaneTray3");
            dictCodigoId.Add("65730", "oopErrPentaneTrayMP");
            dictCodigoId.Add("65747", "pentaneADFcannotPick");
            dictCodigoId.Add("65746", "mediaTypeMismatch");
            dictCodigoId.Add("65760", "pentaneTray3DoorOpen");
            dictCodigoId.Add("65757", "oopErrRemovePrinted");
            dictCodigoId.Add("65751", "pentaneStalagmite");
            dictCodigoId.Add("65709", "pentaneTray2Missing");
            dictCodigoId.Add("65734", "pentaneTray3Missing");
            dictCodigoId.Add("65710", "pentaneSpittoonWarn1");
            dictCodigoId.Add("65711", "pentaneSpittoonWarn2");
            dictCodigoId.Add("65712", "pentaneSpittoonWarnFull");
            dictCodigoId.Add("65713", "pentaneDuplexerMissing");
            dictCodigoId.Add("65724", "pentaneLeftDoorOpen");
            dictCodigoId.Add("65725", "pentaneInkDoorOpen");
            dictCodigoId.Add("65726", "pentanePrintBarStall");
            dictCodigoId.Add("65723", "pentaneClearOutTrayErr");
            dictCodigoId.Add("65731", "pentaneClearOutTrayWarn");
            dictCodigoId.Add("65797", "trayOpen65797");
            dictCodigoId.Add("65798", "trayOpen65798");
            // Here the identifier carries both source codes in its text, yet each code still needs
            // its own entry; looking up "65628" or "65629" gives the same string.
            dictCodigoId.Add("65628", "inputTrayFailed65628_65629");
            dictCodigoId.Add("65629", "inputTrayFailed65628_65629");
            dictCodigoId.Add("65634", "scanFail");
            dictCodigoId.Add("65630", "prnErr");
            dictCodigoId.Add("65631", "prnErr");
            dictCodigoId.Add("65570", "mediaTooShort");
            dictCodigoId.Add("65901", "pageWideTray4Missing");
            dictCodigoId.Add("65902", "pageWideTray4CleanoutDoorOpen");

            // From here on, event-name keys are mixed in with numeric keys. A name key and a
            // numeric key can lead to the same identifier, as "hardError" and "65630" both give
            // "prnErr".
            dictCodigoId.Add("badDuplexerConnection", "prnErr");
            dictCodigoId.Add("carriageJam", "carStalled");
            dictCodigoId.Add("closeDoorOrCover", "doorOpen");
            dictCodigoId.Add("hardError", "prnErr");
            dictCodigoId.Add("insertOrCloseTray", "pageWideTray4Missing");
            dictCodigoId.Add("insufficientMemory", "memLowJobCancel");
            dictCodigoId.Add("jamInPrinter", "mediaJam");
            dictCodigoId.Add("mediaTooShortToAutoDuplex", "duplexMediaTooShort");
            dictCodigoId.Add("mediaTooLongToAutoDuplex", "duplexMediaTooLong");
            dictCodigoId.Add("mediaTooShortToPrint", "mediaTooShort");
            dictCodigoId.Add("outputBinClosed", "outputTrayClosed");
            dictCodigoId.Add("pickMotorStalled", "prnErr");
            dictCodigoId.Add("primeMotorFailure", "inkSystemPumpFailed");
            dictCodigoId.Add("pumpMotorStalled", "prnErr");
            // The numeric key "65605" sits among the name keys. Position in this list has no
            // effect on lookup, so keys can be grouped in any order.
            dictCodigoId.Add("65605", "rtcFailedCheckPQ");
            dictCodigoId.Add("scannerAdfDoorOpen", "adfOpen");
            dictCodigoId.Add("scannerAdfJam", "adfPaperJam");
            dictCodigoId.Add("scannerError", "scanFail");
            dictCodigoId.Add("65701", "mediaMismatch");
            dictCodigoId.Add("65573", "mediaMismatch");
            dictCodigoId.Add("65905", "mediaMismatch");
            dictCodigoId.Add("65716", "mediaMismatchLarger");
            dictCodigoId.Add("65717", "mediaMismatchSmaller");
            dictCodigoId.Add("65888", "TriptaneLimtaneOOP");
            dictCodigoId.Add("sizeMismatchInTray", "mediaMismatch");
            dictCodigoId.Add("trayEmptyOrOpen", "oopErr");
            dictCodigoId.Add("65789", "oopErrSpecialMedia");
            dictCodigoId.Add("unexpectedTypeInTray", "mediaMismatch");
            // The number inside a "his" identifier is not always the key's own number. "65781"
            // gives "his65763", and "65763" further down gives the same string, so two codes
            // report one message.
            dictCodigoId.Add("65781", "his65763");
            dictCodigoId.Add("65780", "his65744");
            dictCodigoId.Add("65779", "his65741");
            dictCodigoId.Add("65778", "his65739");
            dictCodigoId.Add("65777", "his65737");
            // The identifier here matches the key's number, unlike "65777" just above, which also
            // gives "his65737". Both keys therefore produce the same string.
            dictCodigoId.Add("65737", "his65737");
            dictCodigoId.Add("65738", "his65738");
            dictCodigoId.Add("65739", "his65739");
            dictCodigoId.Add("65740", "his65740");
            dictCodigoId.Add("65741", "his65741");
            dictCodigoId.Add("65742", "his65742");
            dictCodigoId.Add("65743", "his65743");
            dictCodigoId.Add("65774", "his65774");
            dictCodigoId.Add("65744", "his65744");
            dictCodigoId.Add("65763", "his65763");
            dictCodigoId.Add("65767", "his65767");
            dictCodigoId.Add("65768", "his65768");
            // Three numeric keys spread across the code range give the two pha-prefixed
            // identifiers: 65536 and 65719 share one, and 65762 has the other.
            dictCodigoId.Add("65536", "phaMissingOrFail");
            dictCodigoId.Add("65719", "phaMissingOrFail");
            dictCodigoId.Add("65762", "phaFailures");
            dictCodigoId.Add("65845", "his65845");
            dictCodigoId.Add("65849", "his65849");
            dictCodigoId.Add("65850", "his65850");

            // Numeric and name keys both lead to "printerFailureErrorCode": "65907",
            // "printerFailure", "printerError" and "shaidOOITooEarlyFailure" all return it.
            dictCodigoId.Add("65907", "printerFailureErrorCode");
            dictCodigoId.Add("65935", "problemPrintSysErrCode");
            dictCodigoId.Add("printerFailure", "printerFailureErrorCode");
            dictCodigoId.Add("printerError", "printerFailureErrorCode");
            dictCodigoId.Add("shaidOOITooEarlyFailure", "printerFailureErrorCode");
            // "shaidFailureOoiTooEarly" is a separate identifier from the
            // "printerFailureErrorCode" returned for the similarly named key
            // "shaidOOITooEarlyFailure" just above. Keep the two apart when editing.
            dictCodigoId.Add("65800", "shaidFailureOoiTooEarly");
            dictCodigoId.Add("65801", "his65801");
            dictCodigoId.Add("65802", "his65802");
            dictCodigoId.Add("65794", "his65794");
            dictCodigoId.Add("65764", "his65764");
            dictCodigoId.Add("65765", "his65765");
            // "65808" is added before "65772" but both give "his65772". Order of Add calls does
            // not matter, because neither key replaces the other.
            dictCodigoId.Add("65808", "his65772");
            dictCodigoId.Add("65772", "his65772");
            dictCodigoId.Add("65766", "his65766");
            dictCodigoId.Add("65773", "his65773");
            // Keys 65770 and 65538 give "cartProblem", and 65769 and 65537 give "missing". Each
            // identifier is shared by two numeric codes that are far apart.
            dictCodigoId.Add("65770", "cartProblem");
            dictCodigoId.Add("65769", "missing");
            dictCodigoId.Add("65538", "cartProblem");
            dictCodigoId.Add("65537", "missing");
            dictCodigoId.Add("65589", "missingOrDamaged");
            dictCodigoId.Add("65690", "missingOrDamaged");
            dictCodigoId.Add("65671", "hostUpgradeFailed");
            dictCodigoId.Add("65699", "hostUpgradeFailed");
            //SNMPSUPPLY
            dictCodigoId.Add("antiTheftEnabledSupplyDetected", "antiTheftInkDetect");
            // Several name keys give "counterFeitOrUsed": cartridgeCounterfeit,
            // cartridgeCounterfeitQuestion and cartridgeRefilled.
            dictCodigoId.Add("cartridgeCounterfeit", "counterFeitOrUsed");
            dictCodigoId.Add("cartridgeCounterfeitQuestion", "counterFeitOrUsed");
            dictCodigoId.Add("cartridgeEmpty", "depleted");
            dictCodigoId.Add("cartridgeExpired", "expired");
            dictCodigoId.Add("cartridgeFailure", "inkCartFail");
            dictCodigoId.Add("cartridgeInWrongOrder", "wrongSlot");
            dictCodigoId.Add("cartridgeLow", "loi");
            // The numeric suffix is part of the key string. A lookup of "cartridgeLow65681"
            // succeeds, but it only matches if the caller builds exactly that text, while plain
            // "cartridgeLow" is a separate entry with the same "loi" identifier.
            dictCodigoId.Add("cartridgeLow65681", "loi");
            dictCodigoId.Add("cartridgeLow65682", "loi");
            dictCodigoId.Add("cartridgeLow65698", "loi");
            dictCodigoId.Add("cartridgeNearlyExpired", "nearlyExpired");
            dictCodigoId.Add("cartridgeRefilled", "counterFeitOrUsed");
            dictCodigoId.Add("cartridgeVeryLow", "vloi");
            // These numeric entries give "lo" and "vlo", which differ from the "loi" and "vloi"
            // returned for the name keys above. "65916" below also gives "vlo".
            dictCodigoId.Add("65669", "lo");
            dictCodigoId.Add("65672", "vlo");
            // Three numeric codes give "genuineHP". "65926" further down gives the different
            // identifier "genuineHPOnly".
            dictCodigoId.Add("65561", "genuineHP");
            dictCodigoId.Add("65684", "genuineHP");
            dictCodigoId.Add("65862", "genuineHP");
            dictCodigoId.Add("65912", "safe_mode_enabled_warning");
            dictCodigoId.Add("65916", "vlo");
            dictCodigoId.Add("65926", "genuineHPOnly");
            dictCodigoId.Add("incompatibleConsumable", "notIntendedForUse");
            dictCodigoId.Add("inkTooLowToPrime", "notEnufInkForStartup");
            dictCodigoId.Add("inReserveMode", "reservedMode");
            // All eleven inReserveMode keys, with or without a suffix, give "reservedMode". A new
            // variant needs its own Add with its exact suffixed text.
            dictCodigoId.Add("inReserveMode65783", "reservedMode");
            dictCodigoId.Add("inReserveMode65784", "reservedMode");
            dictCodigoId.Add("inReserveMode65785", "reservedMode");
            dictCodigoId.Add("inReserveMode65786", "reservedMode");
            dictCodigoId.Add("inReserveMode65691", "reservedMode");
            dictCodigoId.Add("inReserveMode65692", "reservedMode");
            dictCodigoId.Add("inReserveMode65618", "reservedMode");
            dictCodigoId.Add("inReserveMode65619", "reservedMode");
            dictCodigoId.Add("inReserveMode65696", "reservedMode");
            dictCodigoId.Add("inReserveMode65697", "reservedMode");

            dictCodigoId.Add("insertNonSETUPCartridge", "insertTrade");
            dictCodigoId.Add("insertSETUPCartridge", "insertHost");
            dictCodigoId.Add("nonHPSupplyDetected", "nonHPInstalled");
            // Three numeric codes give "depleted", the same identifier as the name key
            // "cartridgeEmpty" above.
            dictCodigoId.Add("65539", "depleted");
            dictCodigoId.Add("65674", "depleted");
            dictCodigoId.Add("65782", "depleted");
            dictCodigoId.Add("sehoAtInsertion", "mayBeEmpty");
            dictCodigoId.Add("65541", "prnFail");
            dictCodigoId.Add("shaidElectricalFailure", "shaidFailureElectricalNoInk");
            dictCodigoId.Add("shaidCalibrationCounterFailure", "shaidFailureNoOOI");
            dictCodigoId.Add("startupRoutineFailed", "misInstalledInk");
            dictCodigoId.Add("supplyForwardIncompatible", "oldGenCartridge");
            dictCodigoId.Add("supplyUpgradeFailed", "supplyUpgradeProblem");
            // In this entry the key and the identifier are the same string, so a lookup returns
            // its input unchanged.
            dictCodigoId.Add("supplyUpgradeSuccess", "supplyUpgradeSuccess");
            dictCodigoId.Add("usedConsumable", "prevUsedHPCart");
            dictCodigoId.Add("65542", "cartFail");
            dictCodigoId.Add("65602", "notFullEnufForStartup");
            dictCodigoId.Add("65611", "shaidFailureNoOOINoInk");
            dictCodigoId.Add("65675", "cartFail");
            // "65698" is a separate key from "cartridgeLow65698" above and returns "lo" rather
            // than "loi". A numeric code and a suffixed name key with the same digits are not
            // linked.
            dictCodigoId.Add("65698", "lo");
            dictCodigoId.Add("65790", "his65790");
            dictCodigoId.Add("65791", "his65791");
            dictCodigoId.Add("65792", "his65792");
            dictCodigoId.Add("65844", "his65844");
            dictCodigoId.Add("65846", "his65846");
            dictCodigoId.Add("65847", "his65847");
            dictCodigoId.Add("65848", "his65848");
            dictCodigoId.Add("65851", "his65851");
            dictCodigoId.Add("65858", "his65858");
            dictCodigoId.Add("65859", "his65859");
            dictCodigoId.Add("65860", "his65860");
            dictCodigoId.Add("65863", "his65863");
            dictCodigoId.Add("65864", "his65864");
            dictCodigoId.Add("65904", "his65904");
            dictCodigoId.Add("65939", "his65939");
            // The last entry maps an event name to "sacm". It is the only key in the table that
            // gives this identifier.
            dictCodigoId.Add("warnOnAnyInkMissing", "sacm");

            // The returned dictionary is the one built in this call and is never stored on the
            // class.
            return dictCodigoId;
        }}
}
