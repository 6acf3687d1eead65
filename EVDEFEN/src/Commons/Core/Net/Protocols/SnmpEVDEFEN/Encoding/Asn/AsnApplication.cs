using System;
using System.Collections;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Provides an abstraction layer that provides tools and objects for handling of ASN.1 encoded messages.
	/// </summary>
	public class AsnApplication
	{
		AsnObjectCollection _objects = new AsnObjectCollection();
		/// <summary>
		/// Keys are boxed uint values, so every lookup must pass a uint; a byte tag is widened by
		/// the uint parameter of CreateAsnObjectFromTag before it reaches the table.
		/// </summary>
		Hashtable _tagtable = new Hashtable();

		/// <summary>
		/// Retrieves the collection of AsnObjectBase derived ASN.1 objects.
		/// </summary>
		public AsnObjectCollection AsnObjects {
			get { return _objects; }
		}


		/// <summary>
		/// Initializes the AsnApplication with a default set of ASN.1 types.
		/// </summary>
		public AsnApplication()
		{
			RegisterAsnType(AsnType.Integer,typeof(AsnInteger));
			RegisterAsnType(AsnType.Null,typeof(AsnNull));
			RegisterAsnType(AsnType.ObjectIdentifier,typeof(AsnObjectIdentifier));
			RegisterAsnType(AsnType.OctetString,typeof(AsnOctetString));
			RegisterAsnType(AsnType.Sequence,typeof(AsnSequence));
			RegisterAsnType(AsnType.SetOf,typeof(AsnSet));
			// Tag 0x00 is registered so that a zero tag byte decodes into AsnSpecialZero instead
			// of failing as unregistered; AsnSequence and AsnSet decode these but do not keep
			// them.
			RegisterAsnType(0x00,typeof(AsnSpecialZero));
		}
		/// <summary>
		/// Creates an AsnObjectBase derived ASN.1 object from the specified ASN.1 Type Tag.
		/// </summary>
		/// <param name="asntype">ASN.1 Type Tag of ASN.1 object to create.</param>
		/// <returns></returns>
		public AsnObjectBase CreateAsnObjectFromTag(uint asntype) {
			AsnObjectBase asnobject = null;
			
			// An unregistered tag always throws here, so this method never returns null.
			if(!_tagtable.ContainsKey(asntype))
				throw new AsnException("Asn type "+asntype.ToString("X")+" not registered.");

			Type type = (Type)_tagtable[asntype];
			asnobject = (AsnObjectBase)Activator.CreateInstance(type);
			// AsnSequence and AsnSet create their children through Application, so every object
			// built here is tied to this instance.
			asnobject.Application = this;

			return asnobject;
		}
		/// <summary>
		/// Decodes an ASN.1 encoded message into a collection of ASN.1 objects.
		/// </summary>
		/// <param name="buffer">ByteBuffer containing the ASN.1 encoded message.</param>
		public void Decode(ByteBuffer buffer)
		{
			byte tag = 0;
			// The collection is cleared first, so after a failed decode it holds only the objects
			// decoded before the failure.
			_objects.Clear();
			while(buffer.Length > 0) {
				// The tag is only peeked because each object's Decode checks and consumes its own
				// tag.
				tag = AsnType.Decode(buffer, false);
				AsnObjectBase asnobject = CreateAsnObjectFromTag(tag);
				if(asnobject == null)
					throw new AsnException("Unknown ASN.1 Type: " + tag.ToString("X"));
				asnobject.Decode(buffer);
				_objects.Add(asnobject);
			}
		}
		/// <summary>
		/// Encodes the collection of ASN.1 objects into an ASN.1 encoded message.
		/// </summary>
		/// <returns>Returns a byte array containing an ASN.1 encoded message.</returns>
		public byte[] Encode() {
			ByteBuffer buffer = new ByteBuffer();
			foreach(AsnObjectBase asnobject in _objects)
				buffer.Write(asnobject.Encode());
			return buffer.Cut(0,buffer.Length);
		}
		/// <summary>
		/// Encodes the collection of ASN.1 objects into an ASN.1 encoded message and writes it to the specified System.IO.Stream.
		/// </summary>
		/// <param name="stream">System.IO.Stream in which to write ASN.1 encoded message.</param>
		/// <returns>Returns the number of bytes written to the specified System.IO.Stream.</returns>
		public int Encode(System.IO.Stream stream) {
			int written = 0;
			byte[] buffer = Encode();
			if(buffer != null) {
				stream.Write(buffer,0,buffer.Length);
				written = buffer.Length;
			}
			return written;
		}
		/// <summary>
		/// True only when AsnObjectBase appears somewhere in the base chain; AsnObjectBase itself
		/// returns false because its base is object.
		/// </summary>
		private bool IsAsnObject(Type type) {
			bool isasntype = false;
			bool end = false;
			Type basetype = type;
			while(!end) {
				if(basetype.BaseType == null) {
					end = true;
				} else {
					if(basetype.BaseType == typeof(AsnObjectBase)) {
						isasntype = true;
						end = true;
					} else {
						basetype = basetype.BaseType;
					}
				}
			}
			return isasntype;
		}
		/// <summary>
		/// Registers an AsnObjectBase derived ASN.1 object with the specified ASN.1 Type Tag.
		/// </summary>
		/// <param name="asntype">ASN.1 Type Tag of the AsnObjectBase ASN.1 object to register.</param>
		/// <param name="type">ASN.1 Object Type of the AsnObjectBase derived ASN.1 object to register.</param>
		public void RegisterAsnType(uint asntype, Type type) {
			if(!IsAsnObject(type))
				throw new AsnException("The type is not a decendent of AsnObjectBase.");

			// Duplicate tags throw, including the defaults added by the constructor; call
			// UnregisterAsnType first to replace a mapping.
			if(_tagtable.ContainsKey(asntype))
				throw new AsnException("Asn type "+asntype.ToString("X")+" already registered.");
        
			_tagtable.Add(asntype,type);
		}
		/// <summary>
		/// Unregisters an AsnObjectBase derived ASN.1 object with the specified ASN.1 Type Tag.
		/// </summary>
		/// <param name="asntype">ASN.1 Type Tag of the AsnObjectBase ASN.1 object to unregister.</param>
		public void UnregisterAsnType(uint asntype) {
			if(!_tagtable.ContainsKey(asntype))
				throw new AsnException("Asn type "+asntype.ToString("X")+" not registered.");
			_tagtable.Remove(asntype);
		}
	}
}
