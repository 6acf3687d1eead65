/*
 * Counter32 reuses the SnmpAsnUnsignedInteger coding. Both constructors only switch the tag byte
 * to Counter32, so encoded values differ from the base only in that tag.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
   //Counter32 ::=
   //	[APPLICATION 1]
   //	IMPLICIT INTEGER (0..4294967295)
   internal class SnmpAsnCounter32 : SnmpAsnUnsignedInteger {
      public SnmpAsnCounter32() {
         _tag = SnmpAsnType.Counter32;
      }

      public SnmpAsnCounter32(uint count32) : base(count32) {
         _tag = SnmpAsnType.Counter32;
      }
   }
}
