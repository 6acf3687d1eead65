/*
 * Get-next request using the common request id, error status, error index layout.
 */
namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    public class GetNextPdu : CommonPDUBase
    {
        public GetNextPdu()
            : base()
        {
        }
    }
}
