namespace EVDEFEN.Commons.Core.EnumsControl
{
    /// <summary>
    /// Fabricantes. The first values follow the manufacturer combo box of the admin window
    /// (AddPrinter casts the selected index), so their order must not change.
    /// </summary>
    public enum Enum_Manufacturers
    {
        Unknown = 0,
        Toshiba = 1,
        Xerox = 2,
        Lexmark = 3,
        HP = 4,
        Ricoh = 5,
        Brother = 6,
        Canon = 7,
        Epson = 8,
        Kyocera = 9,
        Okidata = 10,
        Sharp = 11,
        Samsung = 12,
        Konica = 13,
        Panasonic = 14,
        Infoprint = 15,
        Pantum = 16,
        Honeywell = 17,
        Zebra = 18,
        Undefined = 19,
        None = 20,
        OKIDATA = Okidata,
        PANASONIC = Panasonic,
        pantum = Pantum
    }

    /// <summary>
    /// Niveis de alerta de uma impressora. The Portuguese, colour and other spellings the rules
    /// use stand for the same levels.
    /// </summary>
    public enum Enum_AlertsLevels
    {
        None = 0,
        Normal = 1,
        Information = 2,
        Warning = 3,
        Error = 4,
        NetworkError = 5,
        Monitor = 6,
        TonerOk = 7,
        Critical = 8,
        FatalError = 9,
        Stop = 10,
        OtherError = 11,
        NotEvaluated = 12,
        Unknown = 13,
        Black = 14,
        Nenhum = None,
        OK = Normal,
        Ok = Normal,
        AllOK = Normal,
        NoProblem = Normal,
        Green = Normal,
        Nivel_Green = Normal,
        INFORMACAO = Information,
        Info = Information,
        Informational = Information,
        AVISO = Warning,
        Atencao = Warning,
        Alert = Warning,
        Yellow = Warning,
        YELLOW = Warning,
        Nivel_Yellow = Warning,
        ERRO = Error,
        Erro = Error,
        Red = Error,
        RED = Error,
        Nivel_Red = Error,
        NotDefined = Unknown,
        BLACK = Black
    }

    /// <summary>
    /// Cores de toner. Every spelling of a colour stands for the same value.
    /// </summary>
    public enum Enum_TonerTypes
    {
        Unknown = 0,
        Black = 1,
        Cyan = 2,
        Magenta = 3,
        Yellow = 4,
        None = 5,
        NoColor = 6,
        Empty = 7,
        Default = 8,
        CMY = 9,
        OtherSupply = 10,
        NotFixColor = 11,
        UNK = Unknown,
        UNKNOWN = Unknown,
        Unknow = Unknown,
        unknow = Unknown,
        undefined = Unknown,
        UNDEFINED = Unknown,
        NaoIdentificado = Unknown,
        Don_t_know = Unknown,
        TonerType_Invalid = Unknown,
        BLACK = Black,
        black = Black,
        Preto = Black,
        Negro = Black,
        TonerBlack = Black,
        tonerBlack = Black,
        TonerType_Black = Black,
        CYAN = Cyan,
        cyan = Cyan,
        CIAN = Cyan,
        Ciano = Cyan,
        TonerCyan = Cyan,
        tonerCyan = Cyan,
        TonerType_Cian = Cyan,
        MAGENTA = Magenta,
        magenta = Magenta,
        TonerMagenta = Magenta,
        tonerMagenta = Magenta,
        TonerType_Magenta = Magenta,
        YELLOW = Yellow,
        yellow = Yellow,
        Amarelo = Yellow,
        Amarillo = Yellow,
        TonerYellow = Yellow,
        tonerYellow = Yellow,
        TonerType_Yellow = Yellow,
        NONE = None,
        Otro = OtherSupply,
        IsOther = OtherSupply,
        tonerOther = OtherSupply
    }

    /// <summary>
    /// File types. Each name equals its file extension (in upper case): the send job looks for
    /// "*." + name.ToLower() in the work folder.
    /// </summary>
    public enum Enum_FilesTypes
    {
        KSF = 1,
        KCF = 2,
        KBF = 3,
        KMF = 4,
        KEF = 5,
        KRF = 6,
        KTF = 7,
        KSP = 8,
        KTS = 9,
        KUP = 10,
        KAF = 11,
        XML = 12,
        SAP = 13,
        EPL2 = 14,
        PMJL = 15,
        Request = 16,
        Request_EXTENDED = 17
    }

    public enum Enum_SendActions
    {
        Add = 1,
        Update = 2,
        CreatedPrinter = 3,
        Monitored = 4
    }

    public enum Enum_ServerChannelTypes
    {
        HTTP = 0,
        Socket = 1
    }

    public enum Enum_ConfigTimeTypes
    {
        Minutos = 0,
        Horas = 1
    }

    public enum Enum_ProxyTypes
    {
        Sin_Proxy = 0,
        Sistema = 1,
        Manual = 2
    }

    public enum Enum_mportPrinterTypes
    {
        Broadcast = 0,
        Rango_IPs = 1
    }

    public enum Enum_JobTypes
    {
        Unknown = 0,
        Print = 1,
        Copy = 2,
        Scan = 3,
        Fax = 4,
        PCFax = 5,
        Retransmission = 6,
        Normal = 7,
        Unknow = Unknown,
        UNKNOWN = Unknown,
        print = Print,
        PRINT = Print,
        RLC_TYPE_PRINT = Print,
        COPY = Copy,
        RLC_TYPE_COPY = Copy,
        SCAN = Scan
    }

    public enum Enum_BillingJobToshibaStatus
    {
        Undefined = 0,
        Not_Applicable = 1,
        Off = 2,
        Normal = 3,
        Printed = 4,
        Canceled = 5,
        Deleted = 6,
        Welldone = 7,
        ErrorEPSON = 8,
        COMPLETED = 9,
        ERROR = 10,
        Sucesso = 11,
        Fail = 12
    }

    public enum Enum_BillingJobToshibaType
    {
        Undefined = 0,
        Not_Applicable = 1,
        ImpressaoCopiaInternaMatricial = 2,
        ColorOrMono = 3,
        Private = 4,
        Public = 5,
        Others = 6,
        ALL = 7,
        BLACKANDWHITE = 8
    }

    public enum Enum_PaperSizes
    {
        Undefined = 0,
        A4 = 1,
        Size_A4 = A4
    }

    public enum Enum_OperatingSystem
    {
        Unknown = 0,
        Windows7 = 1
    }

    public enum Enum_ForwardedMailStatus
    {
        NotSent = 0,
        Sent = 1
    }

    /// <summary>
    /// Kinds of supply the Pantum rules give Supply.Type (an int): prtMarkerSuppliesType values
    /// of RFC 3805.
    /// </summary>
    public static class Enum_SupplyTypes
    {
        public const int Toner = 3;
        /// <summary>The drum (photoconductor) unit: opc.</summary>
        public const int DrumUnit = 9;
    }

    /// <summary>Kinds of toner the Honeywell rule gives Supply.Type (prtMarkerSuppliesType).</summary>
    public static class Enum_TonersType
    {
        public const int Cartridge = 21;
    }

    /// <summary>Values of Supply.Percent that are not a level.</summary>
    public static class Enum_TonersPercentControl
    {
        /// <summary>The printer gives no level to work the percent out from (RFC 3805 "unknown").</summary>
        public const int WithoutTimeToCalculate = -2;
    }
}
