/*
 * Exception that PDUBase.Decode throws when a message has an unexpected shape.
 */
using System;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    public class SnmpException : ApplicationException
    {
        public SnmpException(string message)
            : base(message) { }
    }
}
