using System;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Provides functionality for encoding and decoding of ASN.1 Integer objects.
	/// </summary>
	public class AsnInteger : AsnObjectBase
	{
		private int _integer;

		/// <summary>
		/// Retrieves the value of the ASN.1 Integer object.
		/// </summary>
		public int Value {
			get { return _integer; }
		}
		/// <summary>
		/// Initializes a new instance of the AsnInteger class.
		/// </summary>
		public AsnInteger() {}
		/// <summary>
		/// Initializes a new instance of the AsnInteger class with the specified ASN.1 Integer value.
		/// </summary>
		/// <param name="integer">ASN.1 Integer value of ASN object.</param>
		public AsnInteger(int integer) { 
			_integer = integer; 
		}
		/// <summary>
		/// Decodes an ASN.1 encoded message into an ASN.1 Integer object.
		/// </summary>
		/// <param name="buffer">ByteBuffer containing ASN.1 encoded message.</param>
		public override void Decode(ByteBuffer buffer) {
            if (AsnType.Decode(buffer, false) != AsnType.Integer)
                throw new AsnException("Not an ASN.1 Integer type");

			// Now that the tag is confirmed, it is removed from the buffer.
			AsnType.Decode(buffer);
			long len = AsnLength.Decode(buffer);
			// A zero length leaves the previous value unchanged.
			if(len > 0) {
				// The first byte is sign-extended through sbyte and the later bytes are OR'd in
				// unsigned, so FF 7F decodes to -129.
				int value = (sbyte)buffer.Cut(0,1)[0];
				while(--len > 0) {
					value <<= 8;
					value |= buffer.Cut(0,1)[0];
				}
				_integer = value;
			}
		}
		/// <summary>
		/// Encodes the ASN.1 Integer object into an ASN.1 encoded buffer.
		/// </summary>
		/// <returns>Returns a buffer containing an ASN.1 encoded message.</returns>
		public override byte[] Encode() {
            byte[] Res = null;
			ByteBuffer buffer = new ByteBuffer();
            int value;
            byte length;
            uint seven_bits;

            value = _integer;
            length = 1;
			
            // Bytes are written least significant first, followed by the length and the tag, and
            // the whole array is reversed at the end. For example, 128 becomes 02 02 00 80: the 00
            // byte keeps the value positive.
            seven_bits = (uint)(((value < 0) ? -value : value) >> 7);
			buffer.Write((byte)(value & 0xFF));
			while (seven_bits != 0) 
            {			
				value = value >> 8;
				buffer.Write((byte)(value & 0xFF));
				length++;
				seven_bits = seven_bits >> 8;
			}
			buffer.Write( length ); //1 Octet STD Encoding
			buffer.Write(AsnType.Integer);

			Res = buffer.Cut(0,buffer.Length);
			Array.Reverse(Res);
            return Res;
		}

	}
}
