namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
  /// <summary>
  /// Provides functionality for encoding and decoding of ASN.1 Null objects.
  /// </summary>
  public class AsnNull : AsnObjectBase
  {
    /// <summary>
    /// Decodes an ASN.1 encoded message into an ASN.1 Null object.
    /// </summary>
    /// <param name="buffer">ByteBuffer containing ASN.1 encoded message.</param>
    public override void Decode(ByteBuffer buffer)
    {
      // The tag is peeked so a mismatch throws before anything is consumed.
      if (AsnType.Decode(buffer,false) != AsnType.Null)
        throw new AsnException("Not an ASN.1 NULL type");

      //Decode TAG
      AsnType.Decode(buffer);
      //remove the zero length octet from buffer
      buffer.Cut(0,1);
    }
    /// <summary>
    /// Encodes the ASN.1 Null object into an ASN.1 encoded buffer.
    /// </summary>
    /// <returns>Returns a buffer containing an ASN.1 encoded message.</returns>
    public override byte[] Encode()
    {
        // Always two bytes: the tag and a zero length.
        return new byte[2] {AsnType.Null,0};
	  }
  }
}
