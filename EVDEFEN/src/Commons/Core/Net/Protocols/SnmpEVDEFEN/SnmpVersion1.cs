using System;
using System.IO;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    /// <summary>
    /// SNMP V1 message implementation.
    /// </summary>
    public class SnmpVersion1 : SnmpProtocolBase {
      /// <summary>
      /// Constructor
      /// </summary>
      public SnmpVersion1() {
         ValidateLicense();
      }

      /// <summary>
      /// Decode a SNMP V1 message.
      /// </summary>
      // Message syntax
      //Message ::=
      //         SEQUENCE
      //             {
      //             version					-- version-1
      //                  INTEGER {version-1(0)},
      //
      //             community				-- community name
      //                  OCTET STRING,
      //
      //             data					-- PDUs as defined in [4]
      //                  ANY				-- e.g.,
      //                                  -- PDUs ::= CHOICE {
      //                                  --             get-request
      //                                  --                  GetRequest-PDU,
      //                                  --
      //                                  --             get-next-request
      //                                  --                  GetNextRequest-PDU,
      //                                  --
      //                                  --             get-response
      //                                  --                  GetResponse-PDU,
      //                                  --
      //                                  --             set-request
      //                                  --                  SetRequest-PDU,
      //                                  --
      //                                  --             trap
      //                                  --                  Trap-PDU
      //                                  --				}
      //             }
      public void Decode(ByteBuffer message) {
         // Parse the whole datagram with the SNMP type table so application and PDU tags resolve
         // to their SNMP classes.
         SnmpAsnApplication asn1 = new SnmpAsnApplication();
         asn1.Decode(message);
         // Casts and indexes below assume the version, community, PDU order; a wrong type or a
         // short message surfaces as an SnmpException instead.
         try {
            AsnSequence seq = (AsnSequence)asn1.AsnObjects[0];
            AsnInteger ver = (AsnInteger)seq.AsnObjects[0];
            // Only version value 0 (version-1) is accepted; any other value ends decoding before
            // the community is read.
            if (ver.Value != (byte)0) {
               throw new SnmpException("Not an SNMPv2c message. Version is message is "+ver.Value);
            }
            _community = ((AsnOctetString)seq.AsnObjects[1]).Value;

            // The third element is the PDU; its concrete class, set by its tag, picks which PDU
            // object receives it.
            AsnObjectBase asn3 = (AsnObjectBase)seq.AsnObjects[2];

            // Exact type comparison is used, so only these five PDU classes are accepted; GetBulk,
            // Inform, Report and version 2 traps are rejected here.
            if (asn3.GetType() == typeof(SnmpAsnGetNextPDU)) {
               PDU = new GetNextPdu();
            } else if (asn3.GetType() == typeof(SnmpAsnGetPDU)) {
               PDU = new GetPdu();
            } else if (asn3.GetType() == typeof(SnmpAsnResponsePDU)) {
               PDU = new ResponsePdu();
            } else if (asn3.GetType() == typeof(SnmpAsnSetPDU)) {
               PDU = new SetPdu();
            } else if (asn3.GetType() == typeof(SnmpAsnTrapVersion1PDU)) {
               PDU = new TrapVersion1Pdu();
            } else {
               throw new SnmpException("Unknown PDU Type.");
            }
            // The PDU object is created before decoding so it always matches the tag just checked.
            PDU.Decode(asn3);
         } catch (InvalidCastException) {
            throw new SnmpException("Unexpected SNMP format.");
         } catch (IndexOutOfRangeException) {
            throw new SnmpException("SNMP message incomplete.");
         }
      }

      /// <summary>
      /// Decode a SNMP V1 message from a byte array.
      /// </summary>
      /// <param name="message">Byte array containing the message to decode.</param>
      public override void Decode(byte[] message) {
         // Wraps the array in a ByteBuffer; decoding then consumes bytes from its front.
         Decode(new ByteBuffer(message, true));
      }

      /// <summary>
      /// Encode a SNMP V1 message.
      /// </summary>
      /// <returns>A byte array representing the SNMP packet.</returns>
      public override byte[] Encode() {
         // This instance is not used by the encoding below.
         SnmpAsnApplication snmpApplication = new SnmpAsnApplication();

         // Order must match the Message syntax: version 0, community, then the PDU.
         AsnSequence seq = new AsnSequence();
         seq.AsnObjects.Add(new AsnInteger(0));
         seq.AsnObjects.Add(new AsnOctetString(_community));
         seq.AsnObjects.Add(PDU.Encode());

         // Returns only the outer sequence bytes.
         return seq.Encode();
      }

      /// <summary>
      /// Writes the encoded message to the stream and returns the byte count written, or 0 when
      /// Encode returns null.
      /// </summary>
      public int Encode(Stream stream){
         int pduLength = 0;
         byte[] streamData = Encode();

         if (streamData != null) {
            stream.Write(streamData, 0, streamData.Length);
            pduLength = streamData.Length;
         }
         return pduLength;
      }

      private void ValidateLicense() {
         
      }

      /// <summary>
      /// Never null: both the field default and the setter fall back to an empty string.
      /// </summary>
      private string _community = "";

      public string Community {
         get {
            return _community;
         }
         // A null value is stored as an empty string so Encode always has a community to write.
         set {
            if (value != null) {
               _community = value;
            } else {
               _community = "";
            }
         }
      }

      /// <summary>
      /// Returns SNMP V1
      /// </summary>
      public override SnmpVersion Version {
         get {
            return SnmpVersion.Version1;
         }
      }
   }

   // Trap-PDU ::= 
   //         IMPLICIT SEQUENCE
   //             {
   //             enterprise					-- type of object generating
   //                                             -- trap, see sysObjectID in [5]
   //                  OBJECT IDENTIFIER,
   //
   //             agent-addr					-- address of object generating 
   //                                             -- trap
   //                  NetworkAddress,
   //
   //             generic-trap				-- generic trap type
   //                  INTEGER {
   //					      coldStart(0),
   //                          warmStart(1),
   //                          linkDown(2),
   //                          linkUp(3),
   //                          authenticationFailure(4),
   //                          egpNeighborLoss(5),
   //                          enterpriseSpecific(6)
   //                      },
   //
   //             specific-trap				-- specific code, present even
   //                                             -- if generic-trap is not
   //                                             -- enterpriseSpecific
   //                  INTEGER,
   //
   //             time-stamp					-- time elapsed between the last
   //                                             -- (re)initialization of
   //                                             -- the network entity and the
   //                                             -- generation of the trap
   //                  TimeTicks,
   //
   //             variable-bindings			-- "interesting" information
   //                  VarBindList
   //             }

   /// <summary>
   /// Snmp Trap V1 PDU.
   /// </summary>
   public class TrapVersion1Pdu : PDUBase {
      /// <summary>
      /// String fields default to empty and the setters map null to empty, so readers never see
      /// null.
      /// </summary>
      private string _agentaddress = "";
      private string _enterprise = "";
      private GenericTrapType _generictrap;
      /// <summary>
      /// Sent even when the generic trap is not enterpriseSpecific, as the Trap-PDU syntax
      /// requires.
      /// </summary>
      private int _specifictrap;
      /// <summary>
      /// TimeTicks value, unsigned 32 bit.
      /// </summary>
      private uint _timestamp;

      public string AgentAddress {
         get {
            return _agentaddress;
         }
         set {
            if (value != null) {
               _agentaddress = value;
            } else {
               _agentaddress = "";
            }
         }
      }

      public string Enterprise {
         get {
            return _enterprise;
         }
         set {
            if (value != null) {
               _enterprise = value;
            } else {
               _enterprise = "";
            }
         }
      }
      
      public GenericTrapType GenericTrap {
         get {
            return _generictrap;
         }
         set {
            _generictrap = value;
         }
      }

      public int SpecificTrap {
         get {
            return _specifictrap;
         }
         set {
            _specifictrap = value;
         }
      }

      public uint TimeStamp {
         get {
            return _timestamp;
         }
         set {
            _timestamp = value;
         }
      }
   }
}
