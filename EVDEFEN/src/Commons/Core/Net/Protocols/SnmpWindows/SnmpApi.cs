using System;
using System.Runtime.InteropServices;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpWindows
{
    // The structures of the Windows SNMP Management API (snmp.h) that the mgmtapi.dll/snmpapi.dll
    // calls of SnmpManager and of SNMPControl.Snmp pass; Windows only.

    [StructLayout(LayoutKind.Sequential)]
    public struct AsnObjectIdentifier
    {
        public uint idLength;
        public IntPtr ids;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct AsnOctetString
    {
        public IntPtr stream;
        public uint length;
        public int dynamic;
    }

    /// <summary>The value union of AsnAny (the members that are read).</summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct AsnAnyValue
    {
        [FieldOffset(0)] public int number;
        [FieldOffset(0)] public AsnOctetString str;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct AsnAny
    {
        public byte asnType;
        public AsnAnyValue asnValue;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SnmpVarBind
    {
        public AsnObjectIdentifier name;
        public AsnAny value;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SnmpVarBindList
    {
        public IntPtr list;
        public uint len;
    }
}
