/*
 * Shared coding for SNMP PDUs. Subclasses set _tag, and the contents are a list of child ASN.1
 * objects exposed through AsnObjects. Decode checks the tag, cuts exactly the content length off
 * the buffer and decodes the children in order by their tags. Encode joins the children's
 * encodings behind the tag and the total content length.
 */
using System;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
   internal abstract class SnmpAsnPDUBase : AsnObjectBase {
      protected byte _tag;

      public override void Decode(ByteBuffer buffer) {
         if (AsnType.Decode(buffer, false) != _tag) {
            throw new AsnException("The ASN.1 Type Tag does not match the tag for this type "+GetType().ToString()+"("+_tag.ToString("X")+")");
         }
         AsnType.Decode(buffer);
         // Clearing first makes decoding into a reused object replace its children rather than add
         // to them.
         _objects.Clear();
         uint contextLen = AsnLength.Decode(buffer);
         // Working on this slice keeps children from reading past the PDU's end, and the loop ends
         // when the slice is used up.
         ByteBuffer exposeBuffer = new ByteBuffer(buffer.Cut(0, (int)contextLen), false);
         byte tag = 0x00;
         while (exposeBuffer.Length > 0) {
            tag = AsnType.Decode(exposeBuffer, false);
            AsnObjectBase aob = Application.CreateAsnObjectFromTag(tag);
            if (aob == null) {
               throw new AsnException("Unknow ASN.1 Type Tag: "+tag.ToString("X"));
            }
            aob.Decode(exposeBuffer);
            _objects.Add(aob);
         }
      }

      public override byte[] Encode() {
         ByteBuffer buffer = new ByteBuffer();
         foreach (AsnObjectBase aob in _objects) {
            buffer.Write(aob.Encode());
         }
         ByteBuffer encoded = new ByteBuffer();
         encoded.Write(_tag);
         encoded.Write(AsnLength.Encode((uint)buffer.Length));
         encoded.Write(buffer.Cut(0, buffer.Length));
         return encoded.Cut(0, encoded.Length);
      }

      internal AsnObjectCollection AsnObjects {
         get {
            return _objects;
         }
      }

      private AsnObjectCollection _objects = new AsnObjectCollection();
   }
}
