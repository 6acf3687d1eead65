using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn {
    /// <summary>
    /// Version 1 trap PDU; fields are read as generic nested objects by the base.
    /// </summary>
    internal class SnmpAsnTrapVersion1PDU : SnmpAsnPDUBase {
      //Trap-PDU ::= 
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
      public SnmpAsnTrapVersion1PDU() {
         // The tag distinguishes this from the version 2 trap.
         _tag = SnmpAsnType.TrapVersion1PDU;
      }
   }
}
