namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    /// <summary>
    /// Inform unit using the common layout; Encode has no branch for it and returns null.
    /// </summary>
    public class InformPdu : CommonPDUBase
    {
        public InformPdu()
            : base()
        {
        }
    }
}
