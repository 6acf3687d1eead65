/*
 * Keeps an Opaque value as a string and codes it as an octet string with a swapped tag. Decode
 * relabels the buffer's first byte so AsnOctetString accepts it, and Encode overwrites the first
 * byte of the octet-string encoding with the Opaque tag.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
   internal class SnmpAsnOpaque : AsnObjectBase {
      private string _opaque;

      public SnmpAsnOpaque() {
         _opaque = "";
      }

      public SnmpAsnOpaque(string opaque) {
         _opaque = "";
         _opaque = opaque;
      }

      public override void Decode(ByteBuffer buffer) {
         if (AsnType.Decode(buffer, false) != SnmpAsnType.Opaque) {
            throw new AsnException("The Asn.1 type is not an SNMP Opaque type.");
         }
         AsnOctetString aos = new AsnOctetString();
         // The caller's buffer is changed in place before decoding.
         buffer[0] = AsnType.OctetString;
         aos.Decode(buffer);
         _opaque = aos.Value;
      }

      public override byte[] Encode(){
         AsnOctetString aos = new AsnOctetString(_opaque);
         byte[] encoded = aos.Encode();
         encoded[0] = SnmpAsnType.Opaque;
         return encoded;
      }

      public string Value {
         get {
            return _opaque;
         }
      }
   }
}
