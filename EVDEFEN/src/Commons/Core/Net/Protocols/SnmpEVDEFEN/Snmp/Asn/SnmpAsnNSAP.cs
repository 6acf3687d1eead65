/*
 * Keeps an NSAP address as a string and codes it as an octet string with a swapped tag. Decode
 * relabels the buffer's first byte so AsnOctetString accepts it, and Encode overwrites the first
 * byte of the octet-string encoding with the NSAP tag.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
    internal class SnmpAsnNSAP : AsnObjectBase {
      private string _nsap;

      public SnmpAsnNSAP() {
         _nsap = "";
      }

      public SnmpAsnNSAP(string nsap) {
         _nsap = "";
         _nsap = nsap;
      }

      public override void Decode(ByteBuffer buffer) {
         if (AsnType.Decode(buffer, false) != SnmpAsnType.NSAP) {
            throw new AsnException("The Asn.1 type is not an SNMP NSAP type.");
         }
         AsnOctetString aos = new AsnOctetString();
         // The caller's buffer is changed in place before decoding.
         buffer[0] = AsnType.OctetString;
         aos.Decode(buffer);
         _nsap = aos.Value;
      }

      public override byte[] Encode(){
         AsnOctetString aos = new AsnOctetString(_nsap);
         byte[] encoded = aos.Encode();
         encoded[0] = SnmpAsnType.NSAP;
         return encoded;
      }

      public string Value {
         get {
            return _nsap;
         }
      }
   }
}
