namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Provides decoding of ASN.1 special zeros.
	/// </summary>
	public class AsnSpecialZero : AsnObjectBase
	{
        public override void Decode(ByteBuffer buffer)
        {
            // Consumes only the single tag byte.
            AsnType.Decode(buffer);
        }
        public override byte[] Encode()
        {
            // A null result makes AsnObjectBase.Encode(Stream) write nothing.
            return null;
        }
	}
}
