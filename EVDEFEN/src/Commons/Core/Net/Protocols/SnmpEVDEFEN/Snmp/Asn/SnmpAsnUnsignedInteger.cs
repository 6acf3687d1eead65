/*
 * Reads and writes an unsigned 32-bit value as a tag, a one-octet length and big-endian content
 * octets. Both constructors set _tag to SnmpAsnType.UnsignedInteger, and Decode and Encode check
 * or write that field.
 */
using System;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn
{
	/// <summary>
	/// Summary description for SnmpAsnUnsignedInteger.
	/// </summary>
	internal class SnmpAsnUnsignedInteger : AsnObjectBase
	{
		 
		/// <summary>
		/// Protected, so a derived class can substitute the tag that Decode checks and Encode
		/// writes.
		/// </summary>
		protected byte _tag;
		private uint _unsignedinteger = 0;

		public SnmpAsnUnsignedInteger()
		{
			_tag = SnmpAsnType.UnsignedInteger;
		}

		public SnmpAsnUnsignedInteger(uint usignedinteger) {
			_tag = SnmpAsnType.UnsignedInteger;
			_unsignedinteger = usignedinteger;
		}

		/// <summary>
		/// Peeks at the tag, then consumes it and the length, and folds that many octets big-endian
		/// into a uint. A zero length gives 0.
		/// </summary>
		public override void Decode(ByteBuffer buffer) {
			if(AsnType.Decode(buffer,false) != _tag) {
				throw new Exception("The ASN.1 Type Tag does not match the tag for type "+GetType().ToString()+"("+_tag.ToString("X")+")");
			}

			AsnType.Decode(buffer);
			uint length = AsnLength.Decode(buffer);
			uint tmp = 0;
			if(length != 0) {
				tmp = buffer.Cut(0,1)[0];
				while(--length != 0) {
					tmp <<= 8;
					tmp |= buffer.Cut(0,1)[0];
				}
			}

			_unsignedinteger = tmp;
		}

		/// <summary>
		/// Writes octets least significant first, then reverses them. Testing the shift by 7 adds a
		/// leading zero octet when the top bit is set. For example, 200 becomes tag, 02, 00, C8.
		/// </summary>
		public override byte[] Encode() {
            byte[] Res = null;
			ByteBuffer buffer = new ByteBuffer();
			uint val = _unsignedinteger;
			byte length = 1;
							
			buffer.Write((byte)(val & 0xFF));
			while((val = val >> 7) != 0) {
				val = val >> 1;
				buffer.Write((byte)(val & 0xFF));
				length++;
			}
			buffer.Write( length ); //1 Octet STD Encoding
			buffer.Write(_tag);

			Res = buffer.Cut(0,buffer.Length);
			Array.Reverse(Res);
			return Res;
		}

		public uint Value {
			get { return _unsignedinteger; }
		}
	}
}
