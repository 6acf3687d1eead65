/*
 * Gauge32 reuses the SnmpAsnUnsignedInteger coding. Both constructors only switch the tag byte to
 * Gauge32, so encoded values differ from the base only in that tag.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
   //Gauge32 ::=
   //	[APPLICATION 2]
   //	IMPLICIT INTEGER (0..4294967295)
   internal class SnmpAsnGauge32 : SnmpAsnUnsignedInteger {
      public SnmpAsnGauge32() {
         _tag = SnmpAsnType.Gauge32;
      }

      public SnmpAsnGauge32(uint gauge32) : base(gauge32){
         _tag = SnmpAsnType.Gauge32;
      }
   }
}
