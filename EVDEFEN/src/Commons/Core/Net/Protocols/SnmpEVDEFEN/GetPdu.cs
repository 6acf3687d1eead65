/*
 * Get request PDU; PDUBase encodes and decodes it with the common field layout.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    public class GetPdu : CommonPDUBase
    {
        public GetPdu()
            : base()
        {
        }
    }
}
