namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Kind of a page counter. The model rules write the short names (General, Print, Copy…); the
    /// collectors read the Counter* / Total / All names, which are the same values, so a reader
    /// finds what a rule wrote: the lifetime total (mono and colour) is General.
    /// </summary>
    public enum CounterType
    {
        General = 0,
        Print,
        Copy,
        Scan,
        FaxReceived,
        FaxSent,
        Duplex,
        A3,
        A4,
        A5,
        Letter,
        Oficio,
        Executive,
        A3AndBiggerSizes,
        A3Print,
        A3Copy,
        A3FaxReceived,
        A4Print,
        A4Copy,
        A4FaxReceived,
        PlotterGeneralm2,
        PlotterGeneralMl,
        ColorLevel_01,
        ColorLevel_02,
        ColorLevel_03,

        CounterColor = General,
        Total = General,
        TotalPageCounter = General,
        All = General,
        CounterPrint = Print,
        CounterCopy = Copy,
        CounterScan = Scan,
        CounterA3 = A3,
        CounterA4 = A4
    }
}
