namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Base abstract class for ASN.1 objects.
	/// </summary>
	public abstract class AsnObjectBase
	{
		/// <summary>
		/// This is set by AsnApplication.CreateAsnObjectFromTag. Sequences and sets need it to
		/// create their children, so one built any other way must have it assigned before Decode.
		/// </summary>
		AsnApplication _application;

		/// <summary>
		/// Decodes an ASN.1 encoded message into an ASN.1 object.
		/// </summary>
		/// <param name="buffer">ByteBuffer containing ASN.1 encoded message.</param>
		public abstract void Decode(ByteBuffer buffer);
		/// <summary>
		/// Encodes the ASN.1 object into an ASN.1 encoded buffer.
		/// </summary>
		/// <returns>Returns a buffer containing an ASN.1 encoded message.</returns>
		public abstract byte[] Encode();
		/// <summary>
		/// Encodes an ASN.1 object into an ASN.1 encoded message and writes it to the specified System.IO.Stream.
		/// </summary>
		/// <param name="stream">System.IO.Stream in which to write ASN.1 encoded message.</param>
		/// <returns>Returns the number of bytes written to the specified System.IO.Stream.</returns>
		public int Encode(System.IO.Stream stream) {
			int written = 0;
			// A null from Encode, as AsnSpecialZero returns, writes nothing and reports 0.
			byte[] buffer = Encode();

			if(buffer != null) {
				stream.Write(buffer,0,buffer.Length);
				written = buffer.Length;
			}
			return written;
		}

		/// <summary>
		/// Retrieves or Sets the AsnApplication used by the AsnObjectBase derived ASN.1 object.
		/// </summary>
		public AsnApplication Application {
			get { return _application; }
			set { _application = value; }
		}
	}
}
