/*
 * Builds a table that turns alert codes into identifier strings. The codes come either as
 * five-digit numeric strings or as named conditions such as "trayEmpty". The single private static
 * method fills a new Dictionary on every call and returns it, so nothing is kept between calls and
 * each caller may change its own copy freely. Many codes collapse onto one identifier, so callers
 * can treat related conditions alike after a single lookup.
 */
using System.Collections.Generic;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules;
using System.Security.Cryptography.X509Certificates;
using System.Data.SqlClient;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// Esta clase representa una impresora HP Officejet Pro X476 ver. VERY LATEST y se utiliza para obtener informacion tanto 
    /// del estado de la impresora como de los suministros de la misma.
    /// </summary>
    public partial class HPOfficeJetProX476 : IHPCounterBehavior, IHPSupplyBehavior
    {
        /// <summary>
        /// Only code of this class can call this method. Lookups use the default string comparer,
        /// so they are ordinal and case-sensitive: "TrayEmpty" or "65703 " with a trailing space
        /// finds nothing. A numeric code must be passed in its string form, for example 65703
        /// becomes "65703".
        /// </summary>
        private static Dictionary<string, string> GetCodigoId()
        {
            // Dictionary.Add throws ArgumentException when a key is already present, so every key
            // below must stay unique or the whole method fails at run time. Values, by contrast,
            // may repeat.
            Dictionary<string, string> codigoId = new Dictionary<string, string>();
            // Numeric keys are compared as text, not as numbers, so a code written with leading
            // zeros or in any other format does not match.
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
            // Both numeric codes map to one identifier whose name simply lists them, so looking up
            // either "65628" or "65629" yields "inputTrayFailed65628_65629".
            codigoId.Add("65628", "inputTrayFailed65628_65629");
            codigoId.Add("65629", "inputTrayFailed65628_65629");
            codigoId.Add("65634", "scanFail");
            // Six keys, numeric and named alike (65630, 65631, badDuplexerConnection, hardError,
            // pickMotorStalled, pumpMotorStalled), all resolve to "prnErr". The result alone
            // cannot tell them apart.
            codigoId.Add("65630", "prnErr");
            codigoId.Add("65631", "prnErr");
            // From here on, named conditions and numeric codes share one key space. A named key
            // and a numeric key can lead to the same identifier: "scannerError" and "65634" both
            // give "scanFail".
            codigoId.Add("badDuplexerConnection", "prnErr");
            codigoId.Add("carriageJam", "carStalled");
            codigoId.Add("closeDoorOrCover", "doorOpen");
            codigoId.Add("hardError", "prnErr");
            codigoId.Add("insufficientMemory", "memLowJobCancel");
            codigoId.Add("jamInPrinter", "mediaJam");
            codigoId.Add("mediaTooShortToAutoDuplex", "duplexMediaTooShort");
            codigoId.Add("mediaTooLongToAutoDuplex", "duplexMediaTooLong");
            codigoId.Add("mediaTooShortToPrint", "mediaTooShort");
            codigoId.Add("outputBinClosed", "outputTrayClosed");
            codigoId.Add("pickMotorStalled", "prnErr");
            codigoId.Add("primeMotorFailure", "inkSystemPumpFailed");
            codigoId.Add("pumpMotorStalled", "prnErr");
            codigoId.Add("65605", "rtcFailedCheckPQ");
            codigoId.Add("scannerAdfDoorOpen", "adfOpen");
            codigoId.Add("scannerAdfJam", "adfPaperJam");
            codigoId.Add("scannerError", "scanFail");
            codigoId.Add("65701", "mediaMismatch");
            codigoId.Add("65573", "mediaMismatch");
            codigoId.Add("65716", "mediaMismatchLarger");
            codigoId.Add("65717", "mediaMismatchSmaller");
            codigoId.Add("trayEmpty", "oopErr");
            codigoId.Add("trayEmptyOrOpen", "oopErr");
            codigoId.Add("65789", "oopErrSpecialMedia");
            codigoId.Add("unexpectedTypeInTray", "mediaMismatch");
            // A value need not repeat its own key. "65781" gives "his65763", the same result as
            // the key "65763" further down, so two different codes end up as one identifier.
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
            // Both "65536" and "65719" resolve to "phaMissingOrFail", and the next entry, "65762",
            // gives the separate "phaFailures".
            codigoId.Add("65536", "phaMissingOrFail");
            codigoId.Add("65719", "phaMissingOrFail");
            codigoId.Add("65762", "phaFailures");
            codigoId.Add("65801", "his65801");
            codigoId.Add("65802", "his65802");
            codigoId.Add("65794", "his65794");
            codigoId.Add("65764", "his65764");
            codigoId.Add("65765", "his65765");
            codigoId.Add("65772", "his65772");
            codigoId.Add("65766", "his65766");
            codigoId.Add("65773", "his65773");
            // These numeric keys split into two groups: 65770 and 65538 give "cartProblem", while
            // 65769 and 65537 give "missing".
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
            // Named keys with a numeric suffix, such as "cartridgeLow65681", are entries separate
            // from the bare name. All four cartridgeLow forms give "loi", so the result is the
            // same whether or not the key carries the suffix.
            codigoId.Add("cartridgeLow", "loi");
            codigoId.Add("cartridgeLow65681", "loi");
            codigoId.Add("cartridgeLow65682", "loi");
            codigoId.Add("cartridgeLow65698", "loi");
            codigoId.Add("cartridgeNearlyExpired", "nearlyExpired");
            codigoId.Add("cartridgeRefilled", "counterFeitOrUsed");
            codigoId.Add("cartridgeVeryLow", "vloi");
            codigoId.Add("65561", "genuineHP");
            codigoId.Add("65684", "genuineHP");
            codigoId.Add("incompatibleConsumable", "notIntendedForUse");
            codigoId.Add("inkTooLowToPrime", "notEnufInkForStartup");
            // All eleven inReserveMode keys, the bare name plus the ten suffixed forms below it,
            // resolve to "reservedMode".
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
            // The numeric keys 65539, 65674 and 65782 share "depleted" with the named key
            // "cartridgeEmpty" above.
            codigoId.Add("65539", "depleted");
            codigoId.Add("65674", "depleted");
            codigoId.Add("65782", "depleted");
            codigoId.Add("sehoAtInsertion", "mayBeEmpty");
            codigoId.Add("65541", "prnFail");
            codigoId.Add("shaidElectricalFailure", "shaidFailureElectrical");
            codigoId.Add("shaidCalibrationCounterFailure", "shaidFailureNoOOI");
            codigoId.Add("startupRoutineFailed", "misInstalledInk");
            codigoId.Add("supplyForwardIncompatible", "oldGenCartridge");
            codigoId.Add("supplyUpgradeFailed", "supplyUpgradeProblem");
            // Key and value are identical here, so a lookup returns this name unchanged.
            codigoId.Add("supplyUpgradeSuccess", "supplyUpgradeSuccess");
            codigoId.Add("usedConsumable", "prevUsedHPCart");
            codigoId.Add("warnOnAnyInkMissing", "sacm");
            // The filled dictionary goes back to the caller as a plain mutable Dictionary. Because
            // each call builds a new one, a caller's changes affect only its own copy.
            return codigoId;
        }
    }
}
