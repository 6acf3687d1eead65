/*
 * A PDU whose only difference from SnmpAsnPDUBase is the TrapVersion2PDU tag it checks and writes.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
    internal class SnmpAsnTrapVersion2PDU : SnmpAsnPDUBase {
      public SnmpAsnTrapVersion2PDU() {
         _tag = SnmpAsnType.TrapVersion2PDU;
      }
   }
}
