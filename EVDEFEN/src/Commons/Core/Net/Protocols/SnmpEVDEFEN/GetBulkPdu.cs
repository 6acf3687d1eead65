/*
 * Bulk request PDU; PDUBase encodes it with non-repeaters and max-repetitions fields.
 */
namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    public class GetBulkPdu : BulkPduBase
    {
        public GetBulkPdu()
            : base()
        {
        }
    }
}
