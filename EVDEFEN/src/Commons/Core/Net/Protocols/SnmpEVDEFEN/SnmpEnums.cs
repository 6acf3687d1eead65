namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    /// <summary>
    /// Type of an SNMP variable; each value is the ASN.1/BER tag of that type (RFC 1155, RFC 2578,
    /// RFC 3416).
    /// </summary>
    public enum SnmpVariableType
    {
        Integer = 0x02,
        OctetString = 0x04,
        Null = 0x05,
        ObjectIdentifier = 0x06,
        IPAddress = 0x40,
        Counter32 = 0x41,
        Gauge32 = 0x42,
        TimerTicks = 0x43,
        Opaque = 0x44,
        NSAP = 0x45,
        Counter64 = 0x46,
        UnsignedInteger = 0x47,
        NoSuchObjectException = 0x80,
        NoSuchInstanceException = 0x81,
        EndOfMibViewException = 0x82
    }

    /// <summary>
    /// SNMP version, as carried in the version field of a message.
    /// </summary>
    public enum SnmpVersion
    {
        Version1 = 0,
        Version2c = 1,
        Version3 = 3
    }

    /// <summary>
    /// error-status of a response PDU (RFC 1157, RFC 3416).
    /// </summary>
    public enum SnmpErrorStatus
    {
        NoError = 0,
        TooBig = 1,
        NoSuchName = 2,
        BadValue = 3,
        ReadOnly = 4,
        GenErr = 5,
        NoAccess = 6,
        WrongType = 7,
        WrongLength = 8,
        WrongEncoding = 9,
        WrongValue = 10,
        NoCreation = 11,
        InconsistentValue = 12,
        ResourceUnavailable = 13,
        CommitFailed = 14,
        UndoFailed = 15,
        AuthorizationError = 16,
        NotWritable = 17,
        InconsistentName = 18
    }

    /// <summary>
    /// generic-trap of an SNMPv1 Trap-PDU (RFC 1157).
    /// </summary>
    public enum GenericTrapType
    {
        ColdStart = 0,
        WarmStart = 1,
        LinkDown = 2,
        LinkUp = 3,
        AuthenticationFailure = 4,
        EgpNeighborLoss = 5,
        EnterpriseSpecific = 6
    }
}
