using System;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Provides functionality for encoding and decoding of ASN.1 OctetString objects.
	/// </summary>
	public class AsnOctetString : AsnObjectBase
	{
		/// <summary>
		/// Stays null until set; a null value encodes as a zero length, and Value returns an empty
		/// string for it.
		/// </summary>
		private byte[] _octetstring;
		/// <summary>
		/// Initializes a new instance of the AsnOctetString class.
		/// </summary>
		public AsnOctetString() {}
		/// <summary>
		/// Initializes a new instance of the AsnOctetString class with the specified OctetString value.
		/// </summary>
		/// <param name="octetstring">An OctetString value of the ASN.1 object.</param>
		public AsnOctetString(byte[] octetstring) { _octetstring = octetstring; }
		/// <summary>
		/// Initializes a new instance of the AsnOctetString class with the specified OctetString value.
		/// </summary>
		/// <param name="octetstring">An OctetString value of the ASN.1 object.</param>
		public AsnOctetString(string octetstring) : this(System.Text.Encoding.Default.GetBytes(octetstring)) {}
		
		/// <summary>
		/// Decodes an ASN.1 encoded message into an ASN.1 OctetString object.
		/// </summary>
		/// <param name="buffer">ByteBuffer containing ASN.1 encoded message.</param>
		public override void Decode(ByteBuffer buffer) {
			if(AsnType.Decode(buffer,false)!=AsnType.OctetString)
				throw new AsnException("Not an ASN.1 Octet String type");
			AsnType.Decode(buffer);
			uint length = AsnLength.Decode(buffer);
			byte[] octetstring = buffer.Cut(0,(int)length);
			
			// After Decode the array is never null, even for a zero length.
			if(octetstring == null)
				octetstring = new byte[0];
			
			_octetstring = octetstring;
		}
		/// <summary>
		/// Encodes the ASN.1 OctetString object into an ASN.1 encoded buffer.
		/// </summary>
		/// <returns>Returns a buffer containing an ASN.1 encoded message.</returns>
		public override byte[] Encode() {
			ByteBuffer buffer = new ByteBuffer();

			buffer.Write(AsnType.OctetString);
			if(_octetstring != null) {
				buffer.Write(AsnLength.Encode((uint)_octetstring.Length));
				if(_octetstring.Length != 0)
					buffer.Write(_octetstring);
			} else {
				// A null value encodes exactly like an empty one: the tag followed by a zero
				// length byte.
				buffer.Write((byte)0);
			}

			return buffer.Cut(0,buffer.Length);
		}

		/// <summary>
		/// Retrieves the ASN.1 OctetString value.
		/// </summary>
		public String Value {
			get {
				string rValue = "";

				if ( _octetstring != null ) 
				{
                    // The string constructor encodes with Encoding.Default while this decodes as
                    // UTF-8, so only text that both encode alike comes back unchanged.
                    rValue = System.Text.ASCIIEncoding.UTF8.GetString(_octetstring);
				}
				return rValue; 
			}
		}

		/// <summary>
		/// Retrieves or Sets the ASN.1 OctetString value.
		/// </summary>
		public byte[] ValueByteArray {
			// The array is returned and stored by reference, with no copy.
			get { return _octetstring; }
			set { _octetstring = value; }
		}
	}
}
