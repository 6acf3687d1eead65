/*
 * An exception marker with no value: it reads and writes just the EndOfMib tag and a zero length.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
    internal class SnmpAsnEndOfMibView : SnmpAsnExceptionBase {
      public SnmpAsnEndOfMibView() {
         _tag = SnmpAsnType.EndOfMib;
      }
   }
}
