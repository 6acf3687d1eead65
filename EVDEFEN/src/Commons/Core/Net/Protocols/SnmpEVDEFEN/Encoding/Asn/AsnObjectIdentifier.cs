using System;
using System.Text;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Provides functionality for encoding and decoding of ASN.1 ObjectIdentifier objects.
	/// </summary>
	public class AsnObjectIdentifier : AsnObjectBase
	{
		private string _objectidentifier;

		/// <summary>
		/// Initializes a new instance of the AsnObjectIdentifier class.
		/// </summary>
		public AsnObjectIdentifier() { _objectidentifier=""; }

		/// <summary>
		/// Initializes a new instance of the AsnObjectIdentifier class with the specified Object Identifier value.
		/// </summary>
		/// <param name="objectidentifier">ObjectIdentifier value of ASN object.</param>
		public AsnObjectIdentifier(string objectidentifier) {
			_objectidentifier = "";
			if(objectidentifier != null)
				_objectidentifier = objectidentifier;
		}
		/// <summary>
		/// Decodes an ASN.1 encoded message into an ASN.1 ObjectIdentifier object.
		/// </summary>
		/// <param name="buffer">ByteBuffer containing ASN.1 encoded message.</param>
		public override void Decode(ByteBuffer buffer) {
			string objectid = "";

			if(AsnType.Decode(buffer,false) != AsnType.ObjectIdentifier)
				throw new AsnException("Not an ASN.1 Object Identifier type");

			AsnType.Decode(buffer);
			uint length = AsnLength.Decode(buffer);

			// The content bytes are moved into their own buffer so that sub-identifier parsing
			// stops exactly at the end of the identifier.
			ByteBuffer buffer2 = new ByteBuffer(buffer.Cut(0,(int)length),0,(int)length);
			// The first sub-identifier packs the first two arcs as X*40+Y, so the byte 2B (43)
			// becomes "1.3".
			uint subid = ParseSubId(buffer2);
			uint others = (uint)subid%40;
			objectid += (((subid-others)/40).ToString() + "." + (subid%40).ToString());

			while(buffer2.Length > 0) {
				objectid += "." + ParseSubId(buffer2).ToString();
			}
			_objectidentifier = objectid;
		}
		/// <summary>
		/// Encodes the ASN.1 ObjectIdentifier object into an ASN.1 encoded buffer.
		/// </summary>
		/// <returns>Returns a buffer containing an ASN.1 encoded message.</returns>
		public override byte[] Encode() {
			ByteBuffer buffer2 = new ByteBuffer();
			string[] Ids = _objectidentifier.Split('.');

			if(Ids.Length > 1) {
				// This reverses the packing, so "1.3.6" encodes as the sub-identifiers 43 and 6.
				uint temp = uint.Parse(Ids[0])*40;
				temp += uint.Parse(Ids[1]);
				buffer2.Write(GetSubIdBytes(temp));
				for(int i = 2; i < Ids.Length; i++) {
					temp = uint.Parse(Ids[i]);
					buffer2.Write(GetSubIdBytes(temp));
				}
			} else if(_objectidentifier.Length > 0) {
				uint temp = uint.Parse(Ids[0])*40;
				buffer2.Write(GetSubIdBytes(temp));
			}

			ByteBuffer buffer = new ByteBuffer();
			buffer.Write(AsnType.ObjectIdentifier);
			buffer.Write(AsnLength.Encode((uint)buffer2.Length));
			buffer.Write(buffer2.Cut(0,buffer2.Length));
			
			return buffer.Cut(0,buffer.Length);
		}
		/// <summary>
		/// Base-128 encoding with the high bit set on every byte except the last, so 300 becomes 82
		/// 2C.
		/// </summary>
		private byte[] GetSubIdBytes(uint subid) {
			uint oi = subid;
			ByteBuffer b = new ByteBuffer();

			b.Write((byte)((oi & 0x7F) & 0xFF));
			while((oi = oi >> 7) != 0) {
				b.Write((byte)(((oi | 0x80) & 0xFF)));
			}

			byte[] ret = b.Cut(0,b.Length);
			Array.Reverse(ret,0,ret.Length);
			return ret;
		}
		/// <summary>
		/// Reads bytes until one has its high bit clear; 82 2C gives 300. Sub-identifiers wider
		/// than 32 bits lose their high bits.
		/// </summary>
		private uint ParseSubId(ByteBuffer buffer) {
			byte octet = buffer.Cut(0,1)[0];
			uint j = (uint)(octet & 0x7F);
			while( (octet & 0x80) > 0) {
				octet = buffer.Cut(0,1)[0];
				j <<= 7;
				j |= (uint)(octet & 0x7F);
			}
			return j;
		}
		/// <summary>
		/// Retrieves the ASN.1 Object Identifier value.
		/// </summary>
		public string Value {
			get { return _objectidentifier; }
		}
	}
}
