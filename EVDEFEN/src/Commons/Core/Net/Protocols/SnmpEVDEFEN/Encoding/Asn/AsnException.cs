using System;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn
{
	/// <summary>
	/// Represents an error condition within the AsnApplication class or the AsnObjectBase derived classes.
	/// </summary>
	public class AsnException : System.ApplicationException
	{
		/// <summary>
		/// Only a message is carried; no inner exception is kept.
		/// </summary>
		public AsnException(string message) : base(message) {}
	
	}
}
