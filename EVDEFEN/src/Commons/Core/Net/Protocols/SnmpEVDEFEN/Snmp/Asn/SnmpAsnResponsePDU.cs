/*
 * A PDU whose only difference from SnmpAsnPDUBase is the ResponsePDU tag it checks and writes.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
    internal class SnmpAsnResponsePDU : SnmpAsnPDUBase {
      public SnmpAsnResponsePDU() {
         _tag = SnmpAsnType.ResponsePDU;
      }
   }
}
