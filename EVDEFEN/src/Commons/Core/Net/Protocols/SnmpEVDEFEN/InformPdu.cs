namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    /// <summary>
    /// Inform unit using the common layout.
    /// </summary>
    public class InformPdu : CommonPDUBase
    {
        public InformPdu()
            : base()
        {
        }
    }
}
