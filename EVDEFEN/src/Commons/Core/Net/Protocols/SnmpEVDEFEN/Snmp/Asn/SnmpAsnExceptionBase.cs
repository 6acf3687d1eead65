/*
 * Shared coding for value-less SNMP markers. Subclasses set _tag; Decode checks it and skips the
 * tag and one length byte, and Encode writes the tag followed by zero.
 */
using System;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
   internal abstract class SnmpAsnExceptionBase : AsnObjectBase {
      protected byte _tag;

      public override void Decode(ByteBuffer buffer) {
         if (AsnType.Decode(buffer, false) != _tag) {
            throw new AsnException("The ASN.1 Type Tag does not match the tag for type "+GetType().ToString()+"("+_tag.ToString("X")+")");
         }
         AsnType.Decode(buffer);
         buffer.Cut(0, 1);
      }

      public override byte[] Encode() {
         return new byte[2]{_tag, (byte)0};
      }
   }
}
