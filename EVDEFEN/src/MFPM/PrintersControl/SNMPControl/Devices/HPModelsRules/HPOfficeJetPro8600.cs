/*
 * Builds a lookup table that turns printer status codes into message identifiers for one printer
 * model. Keys come in two forms: decimal numbers written as strings, such as "65809", and
 * camelCase condition names, such as "carriageJam". Many keys share one value, so several raw
 * conditions collapse into one message. The method is static and takes no input, so it builds the
 * same table on every call, fills it line by line with Add and returns the whole table to the
 * caller.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public partial class HPOfficeJetPro8600 : IHPCounterBehavior, IHPSupplyBehavior
    {
        /// <summary>
        /// Returns a new Dictionary on each call, so a caller may change its copy without affecting
        /// what the next call returns, but the whole table is rebuilt every time. Lookups use the
        /// default string comparer, which is ordinal and case-sensitive, so "CarriageJam" or "65809
        /// " with a trailing space would not match.
        /// </summary>
        private static Dictionary<string, string> GetCodigoId()
        {
            // The dictionary is created with no comparer and no initial capacity, so it grows as
            // entries are added.
            Dictionary<string, string> CodigoId = new Dictionary<string, string>();

            #region SMART ERROR MESSAGES FOR HP OFFICEJET PRO 8600

            // Dictionary.Add throws ArgumentException if the key is already present, so adding any
            // key in this method a second time would make every call throw instead of returning.
            // Repeating a value is fine: "65809" and "65810" both give "paperSensorMismatch".
            CodigoId.Add("65809", "paperSensorMismatch");
            CodigoId.Add("65810", "paperSensorMismatch");
            CodigoId.Add("65703", "mediaJamPentane");
            CodigoId.Add("65728", "oopErrPentaneTray2");
            CodigoId.Add("65729", "oopErrPentaneTray3");
            CodigoId.Add("65730", "oopErrPentaneTrayMP");
            CodigoId.Add("65747", "pentaneADFcannotPick");
            CodigoId.Add("65746", "mediaTypeMismatch");
            CodigoId.Add("65760", "pentaneTray3DoorOpen");
            CodigoId.Add("65757", "oopErrRemovePrinted");
            CodigoId.Add("65751", "pentaneStalagmite");
            CodigoId.Add("65709", "pentaneTray2Missing");
            CodigoId.Add("65734", "pentaneTray3Missing");
            CodigoId.Add("65710", "pentaneSpittoonWarn1");
            CodigoId.Add("65711", "pentaneSpittoonWarn2");
            CodigoId.Add("65712", "pentaneSpittoonWarnFull");
            CodigoId.Add("65713", "pentaneDuplexerMissing");
            CodigoId.Add("65724", "pentaneLeftDoorOpen");
            CodigoId.Add("65725", "pentaneInkDoorOpen");
            CodigoId.Add("65726", "pentanePrintBarStall");
            CodigoId.Add("65723", "pentaneClearOutTrayErr");
            CodigoId.Add("65731", "pentaneClearOutTrayWarn");
            // These values carry the key's own number, so "65797" resolves to "trayOpen65797"
            // rather than to a shared message.
            CodigoId.Add("65797", "trayOpen65797");
            CodigoId.Add("65798", "trayOpen65798");
            // One value can name several codes: "65628" and "65629" both give
            // "inputTrayFailed65628_65629".
            CodigoId.Add("65628", "inputTrayFailed65628_65629");
            CodigoId.Add("65629", "inputTrayFailed65628_65629");
            CodigoId.Add("65634", "scanFail");
            CodigoId.Add("65630", "prnErr");
            CodigoId.Add("65631", "prnErr");
            CodigoId.Add("65570", "mediaTooShort");
            CodigoId.Add("65901", "pageWideTray4Missing");
            CodigoId.Add("65902", "pageWideTray4CleanoutDoorOpen");
            // Named conditions and numeric codes share one table. "badDuplexerConnection",
            // "hardError", "pickMotorStalled", "pumpMotorStalled", "65630" and "65631" all resolve
            // to "prnErr".
            CodigoId.Add("badDuplexerConnection", "prnErr");
            CodigoId.Add("carriageJam", "carStalled");
            CodigoId.Add("closeDoorOrCover", "doorOpen");
            CodigoId.Add("hardError", "prnErr");
            CodigoId.Add("insertOrCloseTray", "pageWideTray4Missing");
            CodigoId.Add("insufficientMemory", "memLowJobCancel");
            CodigoId.Add("jamInPrinter", "mediaJam");
            CodigoId.Add("mediaTooShortToAutoDuplex", "duplexMediaTooShort");
            CodigoId.Add("mediaTooLongToAutoDuplex", "duplexMediaTooLong");
            CodigoId.Add("mediaTooShortToPrint", "mediaTooShort");
            CodigoId.Add("outputBinClosed", "outputTrayClosed");
            CodigoId.Add("pickMotorStalled", "prnErr");
            CodigoId.Add("primeMotorFailure", "inkSystemPumpFailed");
            CodigoId.Add("pumpMotorStalled", "prnErr");
            CodigoId.Add("65605", "rtcFailedCheckPQ");
            CodigoId.Add("scannerAdfDoorOpen", "adfOpen");
            CodigoId.Add("scannerAdfJam", "adfPaperJam");
            CodigoId.Add("scannerError", "scanFail");
            // Three separate numeric codes share "mediaMismatch", and the named conditions
            // "sizeMismatchInTray" and "unexpectedTypeInTray" further down resolve to it too.
            CodigoId.Add("65701", "mediaMismatch");
            CodigoId.Add("65573", "mediaMismatch");
            CodigoId.Add("65905", "mediaMismatch");
            CodigoId.Add("65716", "mediaMismatchLarger");
            CodigoId.Add("65717", "mediaMismatchSmaller");
            CodigoId.Add("65888", "TriptaneLimtaneOOP");
            CodigoId.Add("sizeMismatchInTray", "mediaMismatch");
            CodigoId.Add("trayEmptyOrOpen", "oopErr");
            CodigoId.Add("65789", "oopErrSpecialMedia");
            CodigoId.Add("unexpectedTypeInTray", "mediaMismatch");

            // A value need not echo its own key: "65781" gives "his65763", the same result as the
            // key "65763" below, and "65777" and "65737" both give "his65737".
            CodigoId.Add("65781", "his65763");
            CodigoId.Add("65780", "his65744");
            CodigoId.Add("65779", "his65741");
            CodigoId.Add("65778", "his65739");
            CodigoId.Add("65777", "his65737");
            CodigoId.Add("65737", "his65737");
            CodigoId.Add("65738", "his65738");
            CodigoId.Add("65739", "his65739");
            CodigoId.Add("65740", "his65740");
            CodigoId.Add("65741", "his65741");
            CodigoId.Add("65742", "his65742");
            CodigoId.Add("65743", "his65743");
            CodigoId.Add("65774", "his65774");
            CodigoId.Add("65744", "his65744");
            CodigoId.Add("65763", "his65763");
            CodigoId.Add("65767", "his65767");
            CodigoId.Add("65768", "his65768");
            // "65536" and "65719" share "phaMissingOrFail", while "65762" has a message of its
            // own.
            CodigoId.Add("65536", "phaMissingOrFail");
            CodigoId.Add("65719", "phaMissingOrFail");
            CodigoId.Add("65762", "phaFailures");
            CodigoId.Add("65845", "his65845");
            CodigoId.Add("65849", "his65849");
            CodigoId.Add("65850", "his65850");
            CodigoId.Add("65907", "printerFailureErrorCode");
            CodigoId.Add("65935", "problemPrintSysErrCode");
            // Three named conditions and the numeric code "65907" all resolve to
            // "printerFailureErrorCode".
            CodigoId.Add("printerFailure", "printerFailureErrorCode");
            CodigoId.Add("printerError", "printerFailureErrorCode");
            CodigoId.Add("shaidOOITooEarlyFailure", "printerFailureErrorCode");
            CodigoId.Add("65800", "shaidFailureOoiTooEarly");
            CodigoId.Add("65801", "his65801");
            CodigoId.Add("65802", "his65802");
            CodigoId.Add("65794", "his65794");
            CodigoId.Add("65764", "his65764");
            CodigoId.Add("65765", "his65765");
            // Like the pairs above, "65808" and "65772" both give "his65772".
            CodigoId.Add("65808", "his65772");
            CodigoId.Add("65772", "his65772");
            CodigoId.Add("65766", "his65766");
            CodigoId.Add("65773", "his65773");
            CodigoId.Add("65770", "cartProblem");
            CodigoId.Add("65769", "missing");
            CodigoId.Add("65538", "cartProblem");
            CodigoId.Add("65537", "missing");
            CodigoId.Add("65589", "missingOrDamaged");
            CodigoId.Add("65690", "missingOrDamaged");
            CodigoId.Add("65671", "hostUpgradeFailed");
            CodigoId.Add("65699", "hostUpgradeFailed");
            CodigoId.Add("antiTheftEnabledSupplyDetected", "antiTheftInkDetect");
            CodigoId.Add("cartridgeCounterfeit", "counterFeitOrUsed");
            CodigoId.Add("cartridgeCounterfeitQuestion", "counterFeitOrUsed");
            CodigoId.Add("cartridgeEmpty", "depleted");
            CodigoId.Add("cartridgeExpired", "expired");
            CodigoId.Add("cartridgeFailure", "inkCartFail");

            // Stands apart between blank lines but follows the same rule as the other entries: a
            // lookup of "cartridgeInWrongOrder" gives "wrongSlot".
            CodigoId.Add("cartridgeInWrongOrder", "wrongSlot");

            // Some keys append a number to a condition name, such as "cartridgeLow65681". A lookup
            // must match the whole string, and each of these variants gives "loi", like the bare
            // "cartridgeLow".
            CodigoId.Add("cartridgeLow", "loi");
            CodigoId.Add("cartridgeLow65681", "loi");
            CodigoId.Add("cartridgeLow65682", "loi");
            CodigoId.Add("cartridgeLow65698", "loi");
            CodigoId.Add("cartridgeNearlyExpired", "nearlyExpired");
            CodigoId.Add("cartridgeRefilled", "counterFeitOrUsed");
            CodigoId.Add("cartridgeVeryLow", "vloi");
            // These are separate from "loi" and "vloi" above: "65669" and "65698" give "lo", while
            // "65672" and "65916" give "vlo".
            CodigoId.Add("65669", "lo");
            CodigoId.Add("65672", "vlo");
            CodigoId.Add("65561", "genuineHP");
            CodigoId.Add("65684", "genuineHP");
            CodigoId.Add("65862", "genuineHP");
            CodigoId.Add("65912", "safe_mode_enabled_warning");
            CodigoId.Add("65916", "vlo");
            CodigoId.Add("65926", "genuineHPOnly");
            CodigoId.Add("incompatibleConsumable", "notIntendedForUse");
            CodigoId.Add("inkTooLowToPrime", "notEnufInkForStartup");
            // The bare "inReserveMode" and each of its numbered variants below all give
            // "reservedMode".
            CodigoId.Add("inReserveMode", "reservedMode");
            CodigoId.Add("inReserveMode65783", "reservedMode");
            CodigoId.Add("inReserveMode65784", "reservedMode");
            CodigoId.Add("inReserveMode65785", "reservedMode");
            CodigoId.Add("inReserveMode65786", "reservedMode");
            CodigoId.Add("inReserveMode65691", "reservedMode");
            CodigoId.Add("inReserveMode65692", "reservedMode");
            CodigoId.Add("inReserveMode65618", "reservedMode");
            CodigoId.Add("inReserveMode65619", "reservedMode");
            CodigoId.Add("inReserveMode65696", "reservedMode");
            CodigoId.Add("inReserveMode65697", "reservedMode");
            CodigoId.Add("insertNonSETUPCartridge", "insertTrade");
            CodigoId.Add("insertSETUPCartridge", "insertHost");
            CodigoId.Add("nonHPSupplyDetected", "nonHPInstalled");
            // "cartridgeEmpty" above and the numeric codes "65539", "65674" and "65782" here all
            // resolve to "depleted".
            CodigoId.Add("65539", "depleted");
            CodigoId.Add("65674", "depleted");
            CodigoId.Add("65782", "depleted");
            CodigoId.Add("sehoAtInsertion", "mayBeEmpty");
            CodigoId.Add("65541", "prnFail");
            CodigoId.Add("shaidElectricalFailure", "shaidFailureElectricalNoInk");
            CodigoId.Add("shaidCalibrationCounterFailure", "shaidFailureNoOOI");
            CodigoId.Add("startupRoutineFailed", "misInstalledInk");
            CodigoId.Add("supplyForwardIncompatible", "oldGenCartridge");
            CodigoId.Add("supplyUpgradeFailed", "supplyUpgradeProblem");
            // A key may map to an identical string, as "supplyUpgradeSuccess" does.
            CodigoId.Add("supplyUpgradeSuccess", "supplyUpgradeSuccess");
            CodigoId.Add("usedConsumable", "prevUsedHPCart");
            CodigoId.Add("65542", "cartFail");
            CodigoId.Add("65602", "notFullEnufForStartup");
            CodigoId.Add("65611", "shaidFailureNoOOINoInk");
            CodigoId.Add("65675", "cartFail");
            CodigoId.Add("65698", "lo");
            CodigoId.Add("65790", "his65790");
            CodigoId.Add("65791", "his65791");
            CodigoId.Add("65792", "his65792");
            CodigoId.Add("65844", "his65844");
            CodigoId.Add("65846", "his65846");
            CodigoId.Add("65847", "his65847");
            CodigoId.Add("65848", "his65848");
            CodigoId.Add("65851", "his65851");
            CodigoId.Add("65858", "his65858");
            CodigoId.Add("65859", "his65859");
            CodigoId.Add("65860", "his65860");
            CodigoId.Add("65863", "his65863");
            CodigoId.Add("65864", "his65864");
            CodigoId.Add("65904", "his65904");
            CodigoId.Add("65939", "his65939");
            // This is the last entry, so any key not added above is absent. A caller using the
            // indexer with an unknown code gets KeyNotFoundException, while TryGetValue returns
            // false.
            CodigoId.Add("warnOnAnyInkMissing", "sacm");

            #endregion SMART ERROR MESSAGES FOR HP OFFICEJET PRO 8600

            // The filled table is returned as it is. Nothing is cached, so the next call starts
            // again from an empty dictionary.
            return CodigoId;
        }
    }
}
