/*
 * Holds an unsigned 64-bit SNMP counter and codes it by hand as two 32-bit halves. Decode fills a
 * high half and a low half from the content bytes and joins them. Encode builds on the
 * SnmpAsnUnsignedInteger encoding and then writes the Counter64 tag over its first byte.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
   //Counter64 ::=
   //	[APPLICATION 6]
   //	IMPLICIT INTEGER (0..18446744073709551615)

   internal class SnmpAsnCounter64 : AsnObjectBase {
      private ulong _counter64;

      public SnmpAsnCounter64() {
      }

      public SnmpAsnCounter64(ulong counter64){
         _counter64 = counter64;
      }

      public override void Decode(ByteBuffer buffer) {
         if (AsnType.Decode(buffer, false) != SnmpAsnType.Counter64) {
            throw new AsnException("The Asn.1 type is not an SNMP Counter64 type.");
         }
         AsnType.Decode(buffer);
         uint contextLen = AsnLength.Decode(buffer);
         if (contextLen != 0) {
            uint count1 = (uint)(buffer.Cut(0, 1))[0];
            uint count2 = 0;
            // With more than four content bytes, the first length-4 bytes go to count1 and the
            // last four go to count2. For a length of 5, count1 gets one byte and count2 gets
            // four.
            if (contextLen > 4) {
               byte byteCount = (byte)(contextLen - 4);
               contextLen = 4;
               while (--byteCount > 0) {
                  count1 <<= 8;
                  count1 |= (uint)(buffer.Cut(0, 1))[0];
               }
               count2 = (uint)(buffer.Cut(0, 1))[0];
            } else {
               // Four bytes or fewer fit in the low half, so the byte already read starts count2.
               count2 = count1;
               count1 = 0;
            }
            while (--contextLen != 0) {
               count2 <<= 8;
               count2 |= (uint)(buffer.Cut(0, 1))[0];
            }

            ulong newCount1 = count1;
            newCount1 <<= 32;
            newCount1 |= count2;
            _counter64 = newCount1;
         } else {
            _counter64 = 0;
         }
      }

      //Counter64 ::=
      //	[APPLICATION 6]
      //	IMPLICIT INTEGER (0..18446744073709551615)
      public override byte[] Encode() {
         ByteBuffer buffer = new ByteBuffer();
         uint counter1 = (uint)((_counter64 & 0xFFFFFFFF00000000UL) >> 32);
         uint counter2 = (uint)(_counter64 & 0x00000000FFFFFFFF);
         // The low four bytes are appended raw after the high half's encoding, zeros included.
         if (counter1 != 0) {
            buffer.Write(new SnmpAsnUnsignedInteger(counter1).Encode());
            uint mask = 0xFF000000;
            byte octet = 0;
            for (int shift = 1; shift <= 4; shift++) {
               octet = (byte)((counter2 & mask) >> (8*(4-shift)));
               mask >>= 8;
               buffer.Write(octet);
            }
            // Adding 4 to the second byte counts those appended bytes. This holds only while that
            // length fits in a single short-form octet.
            buffer[1] = (byte)(buffer[1] + 4);
         } else {
            buffer.Write(new SnmpAsnUnsignedInteger(counter2).Encode());
         }

         buffer[0] = SnmpAsnType.Counter64;

         return buffer.Cut(0, buffer.Length);
      }

      public ulong Value {
         get {
            return _counter64;
         }
      }
   }
}
