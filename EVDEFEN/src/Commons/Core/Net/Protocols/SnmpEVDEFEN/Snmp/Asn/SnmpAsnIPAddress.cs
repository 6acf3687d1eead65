/*
 * Converts a dotted IPv4 string to and from a tag, a length of 4 and four bytes. The string is
 * stored as given and is checked only when Encode runs.
 */
using System;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
    internal class SnmpAsnIPAddress : AsnObjectBase {
      private string _ipaddress;

      public SnmpAsnIPAddress() {
         _ipaddress = "";
      }

      public SnmpAsnIPAddress(string ipaddress){
         _ipaddress = "";
         _ipaddress = ipaddress;
      }

      public override void Decode(ByteBuffer buffer) {
         if (AsnType.Decode(buffer, false) != SnmpAsnType.IPAddress) {
            throw new AsnException("The Asn.1 type is not an SNMP IPAddress type.");
         }
         AsnType.Decode(buffer);
         // The decoded length is not used; four bytes are read after it, one per dotted part.
         AsnLength.Decode(buffer);
            string ipa = "";
            for (int i = 1; i <= 4; i++) {
               // Each byte is appended in decimal, so the bytes 10, 0, 0, 1 give 10.0.0.1.
               ipa += buffer.Cut(0, 1)[0];
               if (i != 4) {
                  ipa += ".";
               }
            }
            _ipaddress = ipa;
      }

      public override byte[] Encode() {
         ByteBuffer buffer = new ByteBuffer();
         string [] addressParts = _ipaddress.Split('.');
         // Exactly four parts are required, so 1.2.3 throws before anything is written.
         if (addressParts.Length == 4) {
            buffer.Write(SnmpAsnType.IPAddress);
            buffer.Write(AsnLength.Encode(4));
            // A part that Byte.Parse rejects, such as 256 or abc, becomes the same AsnException.
            try {
               foreach (string part in addressParts) {
                  buffer.Write(Byte.Parse(part));
               }
               return buffer.Cut(0, buffer.Length);
            } catch {
               throw new AsnException("Invalid IP Address format");
            }
         } else {
            throw new AsnException("Invalid IP Address format");
         }
      }

      public string Value {
         get {
            return _ipaddress;
         }
      }
   }
}
