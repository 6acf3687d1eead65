using System;
using System.Reflection;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
	/// <summary>
	/// SnmpVariable object class.
	/// </summary>
	/// <remarks>
	/// SNMP Variables are a pair object that consists of an object
	/// identifer (OID) and a value object.  Depending of the 
	/// context of the object, it can be a variable bind (varbind)
	/// or part of a table entry object (ASN.1 defintions RFC 1155 & 1212).
	/// <seealso cref="SnmpVariableType"/>
	/// </remarks>
	public class SnmpVariable
	{
		private string _oid;
		private SnmpVariableType _type;
		private object _value;
		private byte[] _valuebyte;

		/// <summary>
		/// SnmpVariable constructor.
		/// </summary>
		public SnmpVariable()
		{
			// Starts as an empty string so ObjectIdentifier does not return null on a new
			// instance.
			_oid = "";
		}

		/// <summary>
		/// SnmpVariable constructor.
		/// </summary>
		/// <param name="objectidentifier">SNMP object identifier (OID).</param>
		public SnmpVariable(string objectidentifier) : this(objectidentifier, null, SnmpVariableType.Null)
		{
		}

		/// <summary>
		/// SnmpVariable constructor.
		/// </summary>
		/// <param name="objectidentifier">SNMP object identifier (OID).</param>
		/// <param name="val">SNMP object value.</param>
		/// <param name="type">SNMP variable type.</param>
		public SnmpVariable(string objectidentifier, object val, SnmpVariableType type)
		{
			_oid = "";
			_oid = objectidentifier;
			_value = val;
			_type = type;
		}

		/// <summary>
		/// SnmpVariable decode method.
		/// </summary>
		/// <param name="var">SNMP varbind AsnSequence object.</param>
		/// <exception cref="SnmpException"></exception>
		internal void Decode(AsnSequence var)
		{
			// A varbind must be exactly two elements, the OID then the value; any other count is
			// rejected before anything on this object changes.
			if (var.AsnObjects.Count != 2)
			{
				throw new SnmpException("Unexpected SNMP message format: Variable sequence is not formatted correctly.");
			}
			// Cleared first so that a rejected OID, or a value type without a readable Value
			// property, leaves Value null rather than holding the previous decode's result.
			_value = null;
			// Types are matched by exact runtime type, not by inheritance, so a subclass of a
			// listed ASN type matches no branch.
			if (var.AsnObjects[0].GetType() != typeof(AsnObjectIdentifier))
			{
				throw new SnmpException("Unexpected SNMP message format: Variable Object Identifier expected.");
			}
			_oid = ((AsnObjectIdentifier)var.AsnObjects[0]).Value;
			AsnObjectBase tobj = var.AsnObjects[1];
			Type ttype = tobj.GetType();
			if (ttype == typeof(AsnNull))
			{
				_type = SnmpVariableType.Null;
			}
			else if (ttype == typeof(AsnInteger))
			{
				_type = SnmpVariableType.Integer;
			}
			else if (ttype == typeof(AsnOctetString))
			{
				_type = SnmpVariableType.OctetString;
				// Octet strings also keep their raw bytes, so ValueByte can be read when the
				// decoded Value cannot represent the content exactly.
				_valuebyte = ((AsnOctetString)tobj).ValueByteArray;
			}
			else if (ttype == typeof(AsnObjectIdentifier))
			{
				_type = SnmpVariableType.ObjectIdentifier;
			}
			else if (ttype == typeof(SnmpAsnIPAddress))
			{
				_type = SnmpVariableType.IPAddress;
			}
			else if (ttype == typeof(SnmpAsnCounter32))
			{
				_type = SnmpVariableType.Counter32;
			}
			else if (ttype == typeof(SnmpAsnGauge32))
			{
				_type = SnmpVariableType.Gauge32;
			}
			else if (ttype == typeof(SnmpAsnTimerTicks))
			{
				_type = SnmpVariableType.TimerTicks;
			}
			else if (ttype == typeof(SnmpAsnOpaque))
			{
				_type = SnmpVariableType.Opaque;
			}
			else if (ttype == typeof(SnmpAsnNSAP))
			{
				_type = SnmpVariableType.NSAP;
			}
			else if (ttype == typeof(SnmpAsnCounter64))
			{
				_type = SnmpVariableType.Counter64;
			}
			else if (ttype == typeof(SnmpAsnUnsignedInteger))
			{
				_type = SnmpVariableType.UnsignedInteger;
			}
			else if (ttype == typeof(SnmpAsnNoSuchObject))
			{
				_type = SnmpVariableType.NoSuchObjectException;
			}
			else if (ttype == typeof(SnmpAsnNoSuchInstance))
			{
				_type = SnmpVariableType.NoSuchInstanceException;
			}
			else if (ttype == typeof(SnmpAsnEndOfMibView))
			{
				_type = SnmpVariableType.EndOfMibViewException;
			}

			// The value is read through a public instance property named "Value" on the ASN
			// object, found by reflection. Its runtime type is whatever that property returns.
			PropertyInfo pinfo = ttype.GetProperty("Value");
			if (pinfo != null)
			{
				_value = pinfo.GetValue(tobj, null);
			}
		}

		/// <summary>
		/// Encode SnmpVariable into a AsnSequence object.
		/// </summary>
		/// <returns>AsnSequence object.</returns>
		/// <exception cref="SnmpException"></exception>
		internal AsnSequence Encode()
		{
			// The sequence always starts with the OID, and the typed value goes second, the same
			// order Decode expects.
			AsnSequence sec = new AsnSequence();
			sec.AsnObjects.Add(new AsnObjectIdentifier(_oid));
			switch (_type)
			{
				case SnmpVariableType.Null:
					sec.AsnObjects.Add(new AsnNull());
					break;
				case SnmpVariableType.Integer:
					// For the numeric types a null value is encoded as zero instead of being
					// rejected.
					if (_value == null)
					{
						sec.AsnObjects.Add(new AsnInteger(0));
					}
					else
					{
						// The check compares exact runtime types with no conversion, so a boxed
						// long or short is rejected even when it fits in an int.
						if (_value.GetType() != typeof(int))
						{
							throw new SnmpException("Variable Integer: Value is not type integer.");
						}
						int tempint = (int)_value;
						sec.AsnObjects.Add(new AsnInteger(tempint));
					}
					break;
				case SnmpVariableType.OctetString:
					if (_value == null)
					{
						// For the string-based types a null value is encoded as an empty string.
						sec.AsnObjects.Add(new AsnOctetString(""));
					}
					else
					{
						if (_value.GetType() != typeof(string) && _value.GetType() != typeof(byte[]))
						{
							throw new SnmpException("Variable OctetString: Value is not type string or byte [].");
						}
						if (_value.GetType() == typeof(string))
						{
							string tempstr = (string)_value;
							sec.AsnObjects.Add(new AsnOctetString(tempstr));
						}
						else
						{
							byte[] temparr = (byte[])_value;
							sec.AsnObjects.Add(new AsnOctetString(temparr));
						}
					}
					break;
				case SnmpVariableType.ObjectIdentifier:
					// ObjectIdentifier and IPAddress have no default and throw on a null value,
					// unlike the numeric and string types.
					if (_value == null)
					{
						throw new SnmpException("NULL value not allowed for ObjectIdentifier variable types");
					}
					if (_value.GetType() != typeof(string))
					{
						throw new SnmpException("Variable ObjectIdentifier: Value is not type string.");
					}
					string tempidtf = (string)_value;
					sec.AsnObjects.Add(new AsnObjectIdentifier(tempidtf));
					break;
				case SnmpVariableType.IPAddress:
					if (_value == null)
					{
						throw new SnmpException("NULL value not allowed for IPAddress variable types");
					}
					if (_value.GetType() != typeof(string))
					{
						throw new SnmpException("Variable IPAddress: Value is not type string.");
					}
					string tempip = (string)_value;
					sec.AsnObjects.Add(new SnmpAsnIPAddress(tempip));
					break;
				case SnmpVariableType.Counter32:
					if (_value == null)
					{
						sec.AsnObjects.Add(new SnmpAsnCounter32(0));
					}
					else
					{
						// Counter32, Gauge32, TimerTicks and UnsignedInteger need a boxed uint. A
						// boxed int such as 5 throws here; 5u passes.
						if (_value.GetType() != typeof(uint))
						{
							throw new SnmpException("Variable Counter32: Value is not type uint.");
						}
						uint tempcnt32 = (uint)_value;
						sec.AsnObjects.Add(new SnmpAsnCounter32(tempcnt32));
					}
					break;
				case SnmpVariableType.Gauge32:
					if (_value == null)
					{
						sec.AsnObjects.Add(new SnmpAsnGauge32(0));
					}
					else
					{
						if (_value.GetType() != typeof(uint))
						{
							throw new SnmpException("Variable Gauge32: Value is not type uint.");
						}
						uint tempgauge32 = (uint)_value;
						sec.AsnObjects.Add(new SnmpAsnGauge32(tempgauge32));
					}
					break;
				case SnmpVariableType.TimerTicks:
					if (_value == null)
					{
						sec.AsnObjects.Add(new SnmpAsnTimerTicks(0));
					}
					else
					{
						if (_value.GetType() != typeof(uint))
						{
							throw new SnmpException("Variable TimerTicks: Value is not type uint.");
						}
						uint tempticks = (uint)_value;
						sec.AsnObjects.Add(new SnmpAsnTimerTicks(tempticks));
					}
					break;
				case SnmpVariableType.Opaque:
					if (_value == null)
					{
						sec.AsnObjects.Add(new SnmpAsnOpaque(""));
					}
					else
					{
						if (_value.GetType() != typeof(string))
						{
							throw new SnmpException("Variable Opaque: Value is not type string.");
						}
						string tempopaque = (string)_value;
						sec.AsnObjects.Add(new SnmpAsnOpaque(tempopaque));
					}
					break;
				case SnmpVariableType.NSAP:
					if (_value == null)
					{
						sec.AsnObjects.Add(new SnmpAsnNSAP(""));
					}
					else
					{
						if (_value.GetType() != typeof(string))
						{
							throw new SnmpException("Variable NSAP: Value is not type string.");
						}
						string tempnsap = (string)_value;
						sec.AsnObjects.Add(new SnmpAsnNSAP(tempnsap));
					}
					break;
				case SnmpVariableType.Counter64:
					if (_value == null)
					{
						sec.AsnObjects.Add(new SnmpAsnCounter64(0));
					}
					else
					{
						// A boxed ulong is required. A boxed long or uint throws.
						if (_value.GetType() != typeof(ulong))
						{
							throw new SnmpException("Variable Counter64: Value is not type ulong.");
						}
						ulong tempcount64 = (ulong)_value;
						sec.AsnObjects.Add(new SnmpAsnCounter64(tempcount64));
					}
					break;
				case SnmpVariableType.UnsignedInteger:
					if (_value == null)
					{
						sec.AsnObjects.Add(new SnmpAsnUnsignedInteger(0));
					}
					else
					{
						if (_value.GetType() != typeof(uint))
						{
							throw new SnmpException("Variable UnsignedInteger: Value is not type uint.");
						}
						uint tempuint = (uint)_value;
						sec.AsnObjects.Add(new SnmpAsnUnsignedInteger(tempuint));
					}
					break;
				// The exception markers carry no value and are encoded whatever Value holds.
				case SnmpVariableType.NoSuchObjectException:
					sec.AsnObjects.Add(new SnmpAsnNoSuchObject());
					break;
				case SnmpVariableType.NoSuchInstanceException:
					sec.AsnObjects.Add(new SnmpAsnNoSuchInstance());
					break;
				case SnmpVariableType.EndOfMibViewException:
					sec.AsnObjects.Add(new SnmpAsnEndOfMibView());
					break;
			}
			return sec;
		}

		/// <summary>
		/// SNMP object identifier (OID).
		/// </summary>
		public string ObjectIdentifier
		{
			get { return _oid; }
			set
			{
				// A null assignment is stored as an empty string.
				if (value != null)
				{
					_oid = value;
				}
				else
				{
					_oid = "";
				}
			}
		}

		/// <summary>
		/// SNMP variable type.
		/// <seealso cref="SnmpVariableType">SnmpVariableType class</seealso>
		/// </summary>
		public SnmpVariableType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		/// <summary>
		/// SNMP object value.
		/// </summary>
		public object Value
		{
			get { return _value; }
			set
			{
				_value = value;
				// Keeps ValueByte in step with Value. A byte array is shared by reference, not
				// copied, and any other value, null included, clears ValueByte.
				if (_value != null && _value.GetType() == typeof(byte[]))
				{
					_valuebyte = (byte[])_value;
				}
				else
				{
					_valuebyte = null;
				}
			}
		}

		/// <summary>
		/// SNMP object byte [] if converted value was AsnOctetString.
		/// </summary>
		public byte[] ValueByte
		{
			get { return _valuebyte; }
		}
	}
}
