/*
 * Set request PDU encoded and decoded with the common field layout.
 */
namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    public class SetPdu : CommonPDUBase
    {
        public SetPdu()
            : base()
        {
        }
    }
}
