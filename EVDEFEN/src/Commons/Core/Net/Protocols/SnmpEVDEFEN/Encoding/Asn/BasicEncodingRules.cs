using System;
using System.IO;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Provides functionality for the encoding of ASN.1 object into BER (Basic Encoding Rules) messages.
	/// </summary>
	public class BasicEncodingRules
	{
		/// <summary>
		/// Encodes an Int32 into a BER message.
		/// </summary>
		/// <param name="val">Value to encode into BER.</param>
		public static byte[] FromInteger32(int val) {
			MemoryStream ms = new MemoryStream();
			byte length = 1;
            uint seven_bits;

			seven_bits = (uint)(val >> 7);
			ms.WriteByte((byte)val);
			while(seven_bits != 0) {
				val = val >> 8;
				ms.WriteByte((byte)val);
				length++;
				seven_bits = seven_bits >> 8;
			}
			ms.WriteByte(length); //1 Octet STD Encoding
			return ReverseMemoryStreamBuffer(ms);
		}
		/// <summary>
		/// Encodes an IP Address into a BER message.
		/// </summary>
		/// <param name="ipaddress">IP Address to encode into BER.</param>
		public static byte[] FromIpAddress(string ipaddress) {
			string [] octets = ipaddress.Split('.');
			if( octets.Length != 4 ) return null;

            MemoryStream ms = new MemoryStream();
            const ulong ip_address_size = 4;
            byte[] temp = FromLength(ip_address_size);
            ms.Write(temp, 0, temp.Length);
			for(int i =0; i<4; i++) {
				ms.WriteByte( byte.Parse(octets[i]) );
			}
			return TruncateToByteArray(ms);
		}
		/// <summary>
		/// Encodes an UInt64 into a BER message.
		/// </summary>
		/// <param name="length">Length number resulting in BER message.</param>
		public static byte[] FromLength(ulong length) {
			byte bytes = 0x81;

			MemoryStream ms = new MemoryStream();
			if(length > 0x7F) {
				ms.WriteByte((byte)length);
				while((length = length >> 8) != 0) {
					ms.WriteByte((byte)length);
					bytes++;
				}
				ms.WriteByte(bytes);
			} else {
				ms.WriteByte((byte)length);
			}
			return ReverseMemoryStreamBuffer(ms);
		}
		/// <summary>
		///	Encodes a NULL value into a BER message.
		/// </summary>
		public static byte[] FromNull() {
            return new byte[] { 0x00 };
		}
		/// <summary>
		/// Encodes an OctetString into a BER message.
		/// </summary>
		/// <param name="octet">OctetString to encode into BER.</param>
		public static byte[] FromOctetString(string octet) {
			byte[] Res = null;

			if(octet.Length >= 0) {
				byte[] temp = (new System.Text.ASCIIEncoding()).GetBytes(octet);
				byte[] temp2 = FromLength((ulong)temp.Length);
				MemoryStream ms = new MemoryStream();
				ms.Write(temp2,0,temp2.Length);
				ms.Write(temp,0,temp.Length);
				Res = TruncateToByteArray(ms);
	        }
            return Res;
		}

		/// <summary>
		/// Encodes an OID into a BER message.
		/// </summary>
		/// <param name="oid">OID to encode into BER.</param>
		public static byte[] FromOID(string oid) {
			MemoryStream ms = new MemoryStream();
			string [] ids = oid.Split('.');
			if(ids.Length == 0) return null;
			bool end = false;
			uint temp = 0;
			byte[] ids_encoded;
			uint length = 0;

			int i = ids.Length-1;
			while(!end) {
				bool hit = false;
				if(i == 0) { //first 2 octets
					end = true;
					temp = uint.Parse(ids[i])*40;
					if(ids.Length > 1) {
						temp += uint.Parse(ids[i+1]);
					}
					hit = true;
				} else if(i > 1) {
					temp = uint.Parse(ids[i]);
					hit = true;
				}

				//Encoding
				if(hit) {
					length++;
					ms.WriteByte((byte)(temp & 0x7F));
					while((temp = temp >> 7) != 0) {
						length++;
						ms.WriteByte((byte)(temp | 0x80));
					}
				}

				i--;
			}

			ids_encoded = FromLength(length);
			byte[] ret = ReverseMemoryStreamBuffer(ms);
			ms.SetLength(0);
			ms.Write(ids_encoded, 0, ids_encoded.Length);
			ms.Write(ret, 0, ret.Length);
			return TruncateToByteArray(ms);
		}
		/// <summary>
		/// Encodes a tag (ASN.1 type) into a BER message.
		/// </summary>
		/// <param name="tag">Tag that represents the ASN.1 encoded type.</param>
		public static byte[] FromTag(byte tag) {
            return new byte[1] { tag };
		}
		/// <summary>
		/// Encodes a Unsigned Int32 into a BER message.
		/// </summary>
		/// <param name="val">Value to encode into BER.</param>
		public static byte[] FromUnsignedInteger32(uint val) {
			MemoryStream ms = new MemoryStream();
			byte length = 1;
			ms.WriteByte((byte)val);
			while((val = val >> 7) != 0) {
				val = val >> 1;
				ms.WriteByte((byte)val);
				length++;
			}
			ms.WriteByte(length); //1 Octet STD Encoding
			return ReverseMemoryStreamBuffer(ms);
		}
		/// <summary>
		/// Encodes a Unsigned Int64 into a BER message.
		/// </summary>
		/// <param name="val">Value to encode into BER.</param>
		public static byte[] FromUnsignedInteger64(ulong val) {
			MemoryStream ms = new MemoryStream();
			byte length = 1;
			ms.WriteByte((byte)val);
			while((val = val >> 7) != 0) {
				val = val >> 1;
				ms.WriteByte((byte)val);
				length++;
			}
			ms.WriteByte(length); //1 Octet STD Encoding
			return ReverseMemoryStreamBuffer(ms);
		}
		static byte[] ReverseMemoryStreamBuffer(MemoryStream memorystream) {
			byte[] RetVal = null;

			if (memorystream.Length > 0) 
			{
				bool end = false;
				byte[] source = memorystream.GetBuffer();
				ulong i = (ulong)0;
				ulong j = (ulong)(memorystream.Length-1);
				RetVal = new byte[memorystream.Length];
				while (!end) 
                {
					if (j == 0) end = true;
					RetVal[(int)i] = source[(int)j];
					j--;
					i++;
				}
			}

			return RetVal;
		}

		/// <summary>
		/// Decodes a BER message into an Int32.
		/// </summary>
		/// <param name="memorystream">MemoryStream containing the BER encoded message.</param>
		public static int ToInteger32(MemoryStream memorystream) {
			ulong length = CheckLength(memorystream, ToLength(memorystream));

			int RetVal = 0;
			if(length > 0) {
				RetVal = (sbyte)(byte)memorystream.ReadByte();
				length--;
				while(length != 0) {
					RetVal <<= 8;
					RetVal |= (byte)memorystream.ReadByte();
					length--;
				}
			}
			return RetVal;
		}
		/// <summary>
		/// Decodes a BER message into an IP Address string.
		/// </summary>
		/// <param name="memorystream">MemoryStream containing the BER encoded message.</param>
		public static string ToIpAddress(MemoryStream memorystream) {
			string Res = "";
			uint length = (uint)CheckLength(memorystream, ToLength(memorystream));
			bool first = true;
			for(uint i=0; i<length; i++) {
				if(first)
					first = false;
				else
					Res += ".";
				Res += memorystream.ReadByte().ToString();
			}
			return Res;
		}
		/// <summary>
		/// Decodes a BER message into an UInt64.
		/// </summary>
		/// <param name="memorystream">MemoryStream containing the BER encoded message.</param>
		public static ulong ToLength(MemoryStream memorystream) {
			byte octet = (byte)memorystream.ReadByte();
			if(octet < 0x80) //single octet length
				return octet;

			ulong length = (byte)memorystream.ReadByte();
			octet = (byte)(octet & 0x7F);
			octet--;
			while(octet > 0) {
				length <<= 8;
				length |= (byte)memorystream.ReadByte();
				octet--;
			}
			return length;				
		}
		static ulong CheckLength(MemoryStream memorystream, ulong length) {
			long remaining = memorystream.Length - memorystream.Position;
			if(remaining < 0 || length > (ulong)remaining)
				throw new AsnException("Unable to decode BER value due to truncated buffer.");
			return length;
		}
		static byte ReadOctet(MemoryStream memorystream) {
			int value = memorystream.ReadByte();
			if(value < 0)
				throw new AsnException("Unable to decode BER value due to truncated buffer.");
			return (byte)value;
		}
		/// <summary>
		/// Decodes a BER message into an ASN.1 Null value.
		/// </summary>
		/// <param name="memorystream">MemoryStream containing the BER encoded message.</param>
		public static byte ToNull(MemoryStream memorystream) {
            return (byte)memorystream.ReadByte();
		}
		/// <summary>
		/// Decodes a BER message into an OctetString string.
		/// </summary>
		/// <param name="memorystream">MemoryStream containing the BER encoded message.</param>
		public static string ToOctetString(MemoryStream memorystream) {
			string RetVal = "";
			uint length = (uint)CheckLength(memorystream, ToLength(memorystream));
			for(uint i =0; i<length; i++) {
				RetVal += ((char)memorystream.ReadByte()).ToString();
			}
            return RetVal;
		}
		/// <summary>
		/// Decodes a BER message into an Object Identifier string.
		/// </summary>
		/// <param name="memorystream">MemoryStream containing the BER encoded message.</param>
		public static string ToOID(MemoryStream memorystream) {
			string RetVal = "";
			MemoryStream ms = new MemoryStream();
			ulong i = 0;
			ulong length = (uint)CheckLength(memorystream, ToLength(memorystream));
			for(i=0;i<length;i++) {
				ms.WriteByte((byte)memorystream.ReadByte());
			}
			ms.Position = 0;

			uint sid = ToSid(ms);
			RetVal += ((sid-(uint)sid%40)/40).ToString() + "." + (sid%40).ToString();

			while(ms.Length != ms.Position) {
				RetVal += ".";
				RetVal += ToSid(ms).ToString();
			}
			return RetVal;
		}
		static uint ToSid(MemoryStream memorystream) {
			byte octet = ReadOctet(memorystream);

			uint j = (byte)(octet & 0x7F);
			while( (octet & 0x80) != 0) {
				octet = ReadOctet(memorystream);
				j <<= 7;
				j |= (byte)(octet & 0x7F);
			}
			return j;
		}
		/// <summary>
		/// Decodes a BER message into a byte representing the ASN.1 Type Tag.
		/// </summary>
		/// <param name="memorystream">MemoryStream containing the BER encoded message.</param>
		public static byte ToTag(MemoryStream memorystream) {
            return (byte)memorystream.ReadByte();
		}
		/// <summary>
		/// Decodes a BER message into an UInt32.
		/// </summary>
		/// <param name="memorystream">MemoryStream containing the BER encoded message.</param>
		public static uint ToUnsignedInteger32(MemoryStream memorystream) {
            return (uint)ToUnsignedInteger64(memorystream);
		}
		/// <summary>
		/// Decodes a BER message into an UInt64.
		/// </summary>
		/// <param name="memorystream">MemoryStream containing the BER encoded message.</param>
		public static ulong ToUnsignedInteger64(MemoryStream memorystream) {
			ulong length = CheckLength(memorystream, ToLength(memorystream));
			ulong RetVal = 0;
			if(length > 0) {
				RetVal = (byte)memorystream.ReadByte();
				length--;
				while(length != 0) {
					RetVal <<= 8;
					RetVal |= (byte)memorystream.ReadByte();
					length--;
				}
			}
			return RetVal;
		}
		static byte[] TruncateToByteArray(MemoryStream memorystream) {
			byte[] RetVal = new byte[memorystream.Length];
			byte[] buffer = memorystream.GetBuffer();
			for(int i=0; i<RetVal.Length; i++) {
				RetVal[i] = buffer[i];
			}
			return RetVal;
		}

	}
}
