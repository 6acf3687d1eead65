/*
 * An exception marker with no value: it reads and writes just the NoSuchInstance tag and a zero
 * length.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
    internal class SnmpAsnNoSuchInstance : SnmpAsnExceptionBase {
      public SnmpAsnNoSuchInstance() {
         _tag = SnmpAsnType.NoSuchInstance;
      }
   }
}
