using System;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Deals with the reading or writing of the ASN.1 Type Tag.
	/// </summary>
	public class AsnType
	{
		/// <summary>
		/// Decodes an ASN.1 encoded message and removes the ASN.1 Type Tag from the buffer.
		/// </summary>
		/// <param name="buffer">ByteBuffer containing the ASN.1 encoded message.</param>
		public static byte Decode(ByteBuffer buffer) {
			// Consumes the tag, unlike Decode(buffer, false), which only peeks.
			return Decode(buffer,true);
		}
		/// <summary>
		/// Decodes an ASN.1 encoded message.
		/// </summary>
		/// <param name="buffer">ByteBuffer containing the ASN.1 encoded message.</param>
		/// <param name="remove">Flag indicating whether to remove the leading ASN.1 Type Tag from the buffer.</param>
		public static byte Decode(ByteBuffer buffer, bool remove) {
			// An empty buffer throws rather than returning a tag, so decoding loops stop only on
			// their own length checks.
			if(buffer.Length <= 0)
				throw new AsnException("Unable to decode AsnType due to truncated buffer.");
			byte[] b = null;
			// Peeking with Copy lets callers check a tag before any byte is consumed.
			if(remove)
				b = buffer.Cut(0,1);
			else
				b = buffer.Copy(0,1);
			// Only one byte is read; it holds the class bits, the constructed bit 0x20 and the tag
			// number, so Sequence is 0x20|0x10 = 0x30.
			return b[0];
		}
		///<summary>
		/// ASN.1 Application Tag Type
		///</summary>
		public static byte Application { get { return 0x40; } }

		///<summary>
		/// ASN.1 Construct Tag Type
		///</summary>
		public static byte Construct { get { return 0x20; } }
		///<summary>
		/// ASN.1 Context-Specific Tag Type
		///</summary>
		public static byte ContextSpecific { get { return 0x80; } }
		///<summary>
		/// ASN.1 Integer Tag Type
		///</summary>
		public static byte Integer { get { return (byte)(Universal | Primitive | 0x02); } }
		///<summary>
		/// ASN.1 Null Tag Type
		///</summary>
		public static byte Null { get { return (byte)(Universal | Primitive | 0x05); } }
		///<summary>
		/// ASN.1 Object Identifier Tag Type
		///</summary>
		public static byte ObjectIdentifier { get { return (byte)(Universal | Primitive | 0x06); } }
		///<summary>
		/// ASN.1 Octet String Tag Type
		///</summary>
		public static byte OctetString { get { return (byte)(Universal | Primitive | 0x04); } }
		///<summary>
		/// ASN.1 Primitive Tag Type
		///</summary>
		public static byte Primitive { get { return (byte)0x00; } }
		///<summary>
		/// ASN.1 Private Tag Type
		///</summary>
		public static byte Private { get { return (byte)0xC0; } }
		///<summary>
		/// ASN.1 Sequence Tag Type
		///</summary>
		public static byte Sequence { get { return (byte)(Universal | Construct | 0x10); } }
		///<summary>
		/// ASN.1 Set Tag Type
		///</summary>
		public static byte SetOf { get { return (byte)(Universal | Construct | 0x11); } }
		///<summary>
		/// ASN.1 Universal Tag Type
		///</summary>
		public static byte Universal { get { return (byte)0x00; } }
	}
}
