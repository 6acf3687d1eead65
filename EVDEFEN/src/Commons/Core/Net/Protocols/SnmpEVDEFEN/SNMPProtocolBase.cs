using System;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    /// <summary>
    /// Base class that represents a SNMP protocol version.
    /// </summary>
    public abstract class SnmpProtocolBase
    {
        /// <summary>
        /// This is set only through the PDU property, so the version check there applies to every
        /// assignment.
        /// </summary>
        private PDUBase _pdu;

        /// <summary>
        /// Decodes SNMP data from the response message returned from a SNMP agent.
        /// </summary>
        /// <param name="message">Message to be decoded.</param>
        public abstract void Decode(byte[] message);

        /// <summary>
        /// Encode SNMP data to be transmitted to a SNMP agent.
        /// </summary>
        /// <returns>Byte array with encoded data.</returns>
        public abstract byte[] Encode();

        /// <summary>
        /// Gets the SNMP version referent to the class in use.
        /// </summary>
        public abstract SnmpVersion Version { get; }

        /// <summary>
        /// Gets the internal SNMP datagram.
        /// </summary>
        public PDUBase PDU
        {
            get { return _pdu; }
            set
            {
                // Version 1 does not accept the PDU types added in later versions. Assigning one
                // of them throws, and the PDU held before is kept.
                if (Version == SnmpVersion.Version1)
                {
                    // The check compares exact types, so a subclass of one of these PDU types is
                    // not rejected.
                    Type valueType = value.GetType();
                    if (valueType == typeof(InformPdu) ||
                        valueType == typeof(ReportPdu) ||
                        valueType == typeof(TrapVersion2Pdu) ||
                        valueType == typeof(GetBulkPdu))
                    {
                        throw new SnmpException("SNMPv1 does not support this type of PDU");
                    }
                }
                _pdu = value;
            }
        }
    }
}
