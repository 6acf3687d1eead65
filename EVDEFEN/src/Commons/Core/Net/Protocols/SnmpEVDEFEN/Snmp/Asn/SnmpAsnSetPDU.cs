/*
 * A PDU whose only difference from SnmpAsnPDUBase is the SetPDU tag it checks and writes.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
   internal class SnmpAsnSetPDU : SnmpAsnPDUBase {
      public SnmpAsnSetPDU() {
         _tag = SnmpAsnType.SetPDU;
      }
   }
}
