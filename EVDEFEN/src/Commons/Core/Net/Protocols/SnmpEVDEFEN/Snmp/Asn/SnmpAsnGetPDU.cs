/*
 * A PDU whose only difference from SnmpAsnPDUBase is the GetPDU tag it checks and writes.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
   internal class SnmpAsnGetPDU : SnmpAsnPDUBase {
      public SnmpAsnGetPDU() {
         _tag = SnmpAsnType.GetPDU;
      }
   }
}
