/*
 * A PDU whose only difference from SnmpAsnPDUBase is the ReportPDU tag it checks and writes.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
    internal class SnmpAsnReportPDU : SnmpAsnPDUBase {
      public SnmpAsnReportPDU() {
         _tag = SnmpAsnType.ReportPDU;
      }
   }
}
