using System;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Provides a container class for ASN.1 objects.
	/// </summary>
	public class AsnSequence : AsnObjectBase
	{
		AsnObjectCollection _objects = new AsnObjectCollection();

		/// <summary>
		/// Initializes a new instance of the AsnSequence class.
		/// </summary>
		public AsnSequence() {}
		/// <summary>
		/// Decodes an ASN.1 encoded message into an ASN.1 Sequence object.
		/// </summary>
		/// <param name="buffer">ByteBuffer containing ASN.1 encoded message.</param>
		public override void Decode(ByteBuffer buffer) {
			if(AsnType.Decode(buffer,false)!=AsnType.Sequence)
				throw new AsnException("Not an ASN.1 Sequence type");

			_objects.Clear();

			AsnType.Decode(buffer);
			bool ind = false;
			// A definite length cuts exactly that many bytes. An indefinite length takes the whole
			// rest of the buffer. A zero definite length leaves the sequence empty.
			uint length = AsnLength.Decode(buffer);
			byte[] data = null;
			if(length != 0) {
				data = buffer.Cut(0,(int)length);
			} else if (AsnLength.Indefinate) {
				data = buffer.Cut(0,buffer.Length);
				ind = true;
			} else {
				// On a zero definite length one more byte is dropped before returning.
				buffer.Cut(0,1);
				return;	//Special Zero
			}
			ByteBuffer temp = new ByteBuffer(data,false);
			byte tag = 0;
			while(temp.Length > 0) {
				tag = AsnType.Decode(temp,false);
				// In indefinite mode a zero tag marks end-of-contents; its two bytes are dropped
				// and the loop stops.
				if(!(ind && tag == 0)) {
					// Application must already be set, or this line throws.
					AsnObjectBase asnobject = Application.CreateAsnObjectFromTag(tag);
					if(asnobject == null)
						throw new AsnException("Unknown ASN.1 Type: " + tag.ToString("X"));
					asnobject.Decode(temp);
					// Special zeros are consumed but not kept, so Encode never meets their null
					// output.
					if(!asnobject.GetType().Equals(typeof(Asn.AsnSpecialZero)))
						_objects.Add(asnobject);
				}else{
					temp.Cut(0,2);
					break;
				}
			}
			// The indefinite case consumed the entire remaining buffer, so everything after
			// end-of-contents is put back for the caller.
			if ( ind && tag == 0 ) {
				//flush the buffer of written objects
				buffer.Clear();
				//write the left over objects in the buffer
				//these are in the following SNMP decoding
				buffer.Write(temp.Cut(0,temp.Length));
			}
		}
		/// <summary>
		/// Encodes the Asn.1 Sequence object into an ASN.1 encoded buffer.
		/// </summary>
		/// <returns>Returns a buffer containing an ASN.1 encoded message.</returns>
		public override byte[] Encode() {
			// Always encodes with a definite length, even when the sequence was decoded with an
			// indefinite one.
			ByteBuffer buffer = new ByteBuffer();
			foreach(AsnObjectBase asnobject in _objects) {
				buffer.Write(asnobject.Encode());
			}
			ByteBuffer temp = new ByteBuffer();
			temp.Write(AsnType.Sequence);
			temp.Write(AsnLength.Encode((uint)buffer.Length));
			temp.Write(buffer.Cut(0,buffer.Length));
			return temp.Cut(0,temp.Length);
		}
		/// <summary>
		/// Retrieves the collection of objects contained within the AsnSequence.
		/// </summary>
		public AsnObjectCollection AsnObjects {
			get { return _objects; }
		}

	}
}
