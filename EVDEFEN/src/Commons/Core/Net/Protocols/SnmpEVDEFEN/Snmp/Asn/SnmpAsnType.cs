/*
 * Defines the one-byte tags for SNMP's application value types, exception markers and PDUs. Each
 * tag is made by OR-ing a class bit, a primitive or constructed bit and a small number, using
 * flags from the AsnType base. The getters compute the byte on every call, and these are the
 * values SnmpAsnApplication registers and the SNMP classes check and write.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
    internal class SnmpAsnType : AsnType {
      #region Application Asn.1 types
      /// <summary>
      /// Each tag must be unique, because registration and PDU decoding find the coding class by
      /// this byte alone.
      /// </summary>
      internal static byte UnsignedInteger {
         get {
            return (byte)(Application | Primitive | 0x07);
         }
      }

			internal static byte Gauge32 {
				get {
					return (byte)(Application | Primitive | 0x02);
				}
			}

			internal static byte Counter32 {
				get {
					return (byte)(Application | Primitive | 0x01);
				}
			}

			internal static byte TimerTicks {
				get {
					return (byte)(Application | Primitive | 0x03);
				}
			}

			/// <summary>
			/// IPAddress and NoSuchObject use number 0, so they are just the class and form bits.
			/// </summary>
			internal static byte IPAddress {
				get {
					return (byte)(Application | Primitive);
				}
			}

			internal static byte EndOfMib {
				get {
					return (byte)(ContextSpecific | Primitive | 0x02);
				}
			}
			internal static byte NoSuchInstance {
				get {
					return (byte)(ContextSpecific | Primitive | 0x01);
				}
			}

			internal static byte NoSuchObject {
				get {
					return (byte)(ContextSpecific | Primitive);
				}
			}
			internal static byte NSAP {
				get {
					return (byte)(Application | Primitive | 0x05);
				}
			}

			internal static byte Opaque {
				get {
					return (byte)(Application | Primitive | 0x04);
				}
			}

			internal static byte Counter64 {
				get {
					return (byte)(Application | Primitive | 0x06);
				}
			}
			#endregion

			#region SNMP PDU types
			/// <summary>
			/// GetPDU also uses number 0, with the constructed bit; the PDU numbers run from 0 to
			/// 8.
			/// </summary>
			internal static byte GetPDU {
				get {
					return (byte)(ContextSpecific | Construct);
				}
			}

			internal static byte GetBulkPDU {
				get {
					return (byte)(ContextSpecific | Construct | 0x05);
				}
			}

			internal static byte GetNextPDU {
				get {
					return (byte)(ContextSpecific | Construct | 0x01);
				}
			}

			internal static byte InformPDU {
				get {
					return (byte)(ContextSpecific | Construct | 0x06);
				}
			}

			internal static byte ResponsePDU {
				get {
					return (byte)(ContextSpecific | Construct | 0x02);
				}
			}

			internal static byte SetPDU {
				get {
					return (byte)(ContextSpecific | Construct | 0x03);
				}
			}

			internal static byte TrapVersion1PDU {
				get {
					return (byte)(ContextSpecific | Construct | 0x04);
				}
			}
      
			internal static byte TrapVersion2PDU {
				get {
					return (byte)(ContextSpecific | Construct | 0x07);
				}
			}

			internal static byte ReportPDU {

				get {
					return (byte)(ContextSpecific | Construct | 0x08);
				}
			}	
		#endregion
	}
}
