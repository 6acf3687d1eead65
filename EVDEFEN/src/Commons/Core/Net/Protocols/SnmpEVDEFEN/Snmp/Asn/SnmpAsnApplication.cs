/*
 * Builds the SNMP tag registry by pairing each one-byte tag from SnmpAsnType with the class that
 * codes it, so decoding can turn a tag into the right object. SnmpVersion1 creates one to decode a
 * whole message, and PDU decoding looks up each nested element by its tag and throws when none is
 * found. The entries cover the application value types, three context-specific exception markers
 * and the constructed PDU types.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
    internal class SnmpAsnApplication : AsnApplication {
      /// <summary>
      /// The table is filled in the constructor, so each new instance holds the full set. A new
      /// SNMP type needs a tag in SnmpAsnType and a line here.
      /// </summary>
      public SnmpAsnApplication() {
         // UnsignedInteger, Gauge32, Counter32 and TimerTicks share one coding and differ only in
         // tag, so each tag maps to its own subclass to keep the value's kind.
         RegisterAsnType(SnmpAsnType.UnsignedInteger,	// 0x47, // application
                                    typeof(SnmpAsnUnsignedInteger));
         RegisterAsnType(SnmpAsnType.Gauge32,	// 0x42, // application
                                    typeof(SnmpAsnGauge32));
         RegisterAsnType(SnmpAsnType.Counter32,		// 0x41, // application
                                    typeof(SnmpAsnCounter32));
         RegisterAsnType(SnmpAsnType.TimerTicks,	// 0x43, // application
                                    typeof(SnmpAsnTimerTicks));
         RegisterAsnType(SnmpAsnType.IPAddress,		// 0x40, // application
                                    typeof(SnmpAsnIPAddress));
         // The three exception markers carry no value, only a tag and a zero length.
         RegisterAsnType(SnmpAsnType.EndOfMib,	// 0x82, // ctx-s
                                    typeof(SnmpAsnEndOfMibView));
         RegisterAsnType(SnmpAsnType.NoSuchInstance,	// 0x81, // ctx-s
                                    typeof(SnmpAsnNoSuchInstance));
         RegisterAsnType(SnmpAsnType.NoSuchObject,	// 0x80, // ctx-s
                                    typeof(SnmpAsnNoSuchObject));
         RegisterAsnType(SnmpAsnType.NSAP,		// 0x45, // application
                                    typeof(SnmpAsnNSAP));
         RegisterAsnType(SnmpAsnType.Opaque,		// 0x44, // application
                                    typeof(SnmpAsnOpaque));
         RegisterAsnType(SnmpAsnType.Counter64,		// 0x46, // application
                                    typeof(SnmpAsnCounter64));
         
         RegisterAsnType(SnmpAsnType.GetPDU,		// 0xa0, // ctx-sc
                                    typeof(SnmpAsnGetPDU));
         RegisterAsnType(SnmpAsnType.GetBulkPDU,	// 0xa5, // ctx-sc
                                    typeof(SnmpAsnGetBulkPDU));
         RegisterAsnType(SnmpAsnType.GetNextPDU,	// 0xa1, // ctx-sc
                                    typeof(SnmpAsnGetNextPDU));
         RegisterAsnType(SnmpAsnType.InformPDU,		// 0xa6, // ctx-sc
                                    typeof(SnmpAsnInformPDU));
         RegisterAsnType(SnmpAsnType.ResponsePDU,	// 0xa2, // ctx-sc
                                    typeof(SnmpAsnResponsePDU));
         RegisterAsnType(SnmpAsnType.SetPDU,		// 0xa3, // ctx-sc
                                    typeof(SnmpAsnSetPDU));
         RegisterAsnType(SnmpAsnType.TrapVersion1PDU,	// 0xa4, // ctx-sc
                                    typeof(SnmpAsnTrapVersion1PDU));
         RegisterAsnType(SnmpAsnType.TrapVersion2PDU,	// 0xa7, // ctx-sc
                                    typeof(SnmpAsnTrapVersion2PDU));
         RegisterAsnType(SnmpAsnType.ReportPDU,		// 0xa8, // ctx-sc
                                    typeof(SnmpAsnReportPDU));
      }
   }
}
