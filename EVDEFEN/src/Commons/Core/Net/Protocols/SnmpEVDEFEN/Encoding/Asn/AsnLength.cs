using System;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Deals with reading or writing the Length value in an ASN.1 encoded message.
	/// </summary>
	public class AsnLength
	{
		/// <summary>
		/// This is static and reset by every Decode call, so Indefinate describes only the most
		/// recent decode made by any caller.
		/// </summary>
		static bool _indefinate = false;
		///<summary>
		///Decodes a ASN.1 length.
		///</summary>
		///<param name="buffer">ByteBuffer containing the ASN.1 encoded message.</param>
		public static uint Decode(ByteBuffer buffer) {
			_indefinate = false;
			// An empty buffer yields 0 with Indefinate false.
			if(buffer.Length <= 0)
				return 0;
			byte octet = buffer.Cut(0,1)[0];
			if((octet & 0x80) == 0) //single octet length
				return octet;
						
			uint length = 0;
			octet = (byte)(octet & 0x7F);
			// In the long form the low seven bits count the big-endian length bytes that follow,
			// so 82 01 F4 gives 500.
			if(octet > 0) { //definate length
				length = buffer.Cut(0,1)[0];
				while(--octet > 0) {
					length <<= 8;
					length |= buffer.Cut(0,1)[0];
				}
				return length;
			} else { //indefinate length
				// 0x80 alone means indefinite length; the returned 0 must be read together with
				// Indefinate.
				_indefinate = true;
				return length;
			}
		}
		///<summary>
		///Encodes a ASN.1 Length.
		///</summary>
		///<param name="length">Length that will be ASN.1 encoded.</param>
		public static byte[] Encode(uint length) {
			ByteBuffer buffer = new ByteBuffer();
			uint limit = length;
			byte[] Res;

			// Lengths above 127 use the long form, so 500 encodes as 82 01 F4 once the buffer is
			// reversed.
			if(limit > 0x7F) {
				byte bytes = (byte)(0x80 | 1);
				buffer.Write((byte)(limit & 0xFF));
				while((limit = limit >> 8) != 0) {
					buffer.Write((byte)(limit & 0xFF));
					bytes++;
				}
				buffer.Write((byte)(bytes & 0xFF));
			} else {
				buffer.Write((byte)(limit & 0xFF));
			}

			Res = buffer.Cut(0,buffer.Length);
			Array.Reverse(Res);
			return Res;
		}
		///<summary>
		///Encodes a ASN.1 Length and writes it to the specified System.IO.Stream.
		///</summary>
		///<param name="length">Length that will be ASN.1 encoded.</param>
		///<param name="stream">System.IO.Stream which to write ASN.1 encoded message.</param>
		public static void Encode(uint length, System.IO.Stream stream) {
			byte[] buffer = Encode(length);
			if(buffer != null)
				stream.Write(buffer,0,buffer.Length);
		}

		/// <summary>
		/// Returns true if length is indefinate.
		/// </summary>
		public static bool Indefinate {
			get { return _indefinate; }
		}
	}
}
