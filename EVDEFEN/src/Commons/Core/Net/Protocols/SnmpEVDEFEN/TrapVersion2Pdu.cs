using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
   /// <summary>
   /// Trap Version 2 Pdu.
   /// </summary>
   public class TrapVersion2Pdu : CommonPDUBase {
   }
}
