/*
 * Response PDU carrying the common request id, error status, error index and bindings.
 */
namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    public class ResponsePdu : CommonPDUBase
    {
        public ResponsePdu()
            : base()
        {
        }
    }
}
