/*
 * Maps PDU objects to and from ASN.1 PDU objects by comparing the exact runtime type with each
 * concrete PDU class. Decode reads fields by position from the incoming object's AsnObjects, and
 * Encode builds the matching SnmpAsn PDU and adds the fields in that same order, so the two
 * methods' positions line up. Seven classes share the layout request id, error status, error
 * index, bindings. GetBulkPdu puts non-repeaters and max repetitions in the middle two places, and
 * TrapVersion1Pdu uses enterprise, agent address, generic trap, specific trap, timestamp,
 * bindings. Each instance owns its binding collection, which every branch handles last.
 */
using System;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    /// <summary>
    /// A class which represents a message PDU
    /// </summary>
    public abstract class PDUBase
    {
        /// <summary>
        /// Created with the instance and never replaced, because Variables has no setter, so Decode
        /// and callers work on the same collection.
        /// </summary>
        private SnmpVariableCollection _variablebinding = new SnmpVariableCollection();

        protected PDUBase()
        {
        }

        /// <summary>
        /// Decodes the specified ASN.1 object
        /// </summary>
        /// <param name="asnobject">ASN.1 object to decode</param>
        internal void Decode(AsnObjectBase asnobject)
        {
            // The cast sits outside the try, so an object that is not an SnmpAsnPDUBase raises a
            // plain InvalidCastException rather than an SnmpException.
            SnmpAsnPDUBase so = (SnmpAsnPDUBase)asnobject;
            Type type = this.GetType();
            try
            {
                // Exact type equality, not is-checks: a class derived from one of these matches no
                // branch, and Decode then leaves it unchanged without error.
                if (type == typeof(GetNextPdu)
                    || type == typeof(GetPdu)
                    || type == typeof(InformPdu)
                    || type == typeof(ReportPdu)
                    || type == typeof(ResponsePdu)
                    || type == typeof(SetPdu)
                    || type == typeof(TrapVersion2Pdu))
                {
                    CommonPDUBase pdu = (CommonPDUBase)this;
                    // Positions 0 to 3 hold request id, error status, error index and bindings;
                    // for example [42, 0, 0, bindings] sets RequestID to 42 and ErrorStatus to the
                    // enum value 0.
                    pdu.RequestID = ((AsnInteger)so.AsnObjects[0]).Value;
                    // Any integer is cast into SnmpErrorStatus, including values with no named
                    // member.
                    pdu.ErrorStatus = (SnmpErrorStatus)((AsnInteger)so.AsnObjects[1]).Value;
                    pdu.ErrorIndex = ((AsnInteger)so.AsnObjects[2]).Value;
                    pdu.Variables.Decode((AsnSequence)so.AsnObjects[3]);
                }
                else if (type == typeof(GetBulkPdu))
                {
                    // Same positions as the common layout, but 1 and 2 are read as NonRepeaters
                    // and MaxRepetitions.
                    BulkPduBase pdu = (BulkPduBase)this;
                    pdu.RequestID = ((AsnInteger)so.AsnObjects[0]).Value;
                    pdu.NonRepeaters = ((AsnInteger)so.AsnObjects[1]).Value;
                    pdu.MaxRepetitions = ((AsnInteger)so.AsnObjects[2]).Value;
                    pdu.Variables.Decode((AsnSequence)so.AsnObjects[3]);
                }
                else if (type == typeof(TrapVersion1Pdu))
                {
                    // Version 1 traps have no request id or error fields; six positions are read,
                    // with the bindings at index 5.
                    TrapVersion1Pdu pdu = (TrapVersion1Pdu)this;
                    pdu.Enterprise = ((AsnObjectIdentifier)so.AsnObjects[0]).Value;
                    pdu.AgentAddress = ((SnmpAsnIPAddress)so.AsnObjects[1]).Value;
                    pdu.GenericTrap = (GenericTrapType)((AsnInteger)so.AsnObjects[2]).Value;
                    pdu.SpecificTrap = ((AsnInteger)so.AsnObjects[3]).Value;
                    pdu.TimeStamp = ((SnmpAsnTimerTicks)so.AsnObjects[4]).Value;
                    pdu.Variables.Decode((AsnSequence)so.AsnObjects[5]);
                }
            }
            catch (InvalidCastException)
            {
                // Raised when an element at some position is not the expected ASN type, e.g. an
                // octet string where an integer is read.
                throw new SnmpException("Unexpected SNMP format.");
            }
            catch (IndexOutOfRangeException)
            {
                // Maps an IndexOutOfRangeException from reading a missing position; exceptions of
                // other types pass out unchanged.
                throw new SnmpException("SNMP message incomplete.");
            }
        }

        /// <summary>
        /// Encodes the object and returns and ASN.1 object
        /// </summary>
        /// <returns>ASN.1 object representing the pdu</returns>
        internal AsnObjectBase Encode()
        {
            // Stays null unless the version 2 trap branch sets it; every other matched branch
            // returns its own object directly.
            AsnObjectBase so = null;
            Type type = this.GetType();
            // Elements are added in the order Decode reads them, so the positions must stay
            // aligned between the two methods.
            if (type == typeof(GetBulkPdu))
            {
                GetBulkPdu pdu = (GetBulkPdu)this;
                SnmpAsnGetBulkPDU gbp = new SnmpAsnGetBulkPDU();
                // RequestID is the id chosen when the PDU was built, or the value set or decoded since.
                gbp.AsnObjects.Add(new AsnInteger(pdu.RequestID));
                // Non-repeaters before max repetitions, matching indexes 1 and 2 in Decode.
                gbp.AsnObjects.Add(new AsnInteger(pdu.NonRepeaters));
                gbp.AsnObjects.Add(new AsnInteger(pdu.MaxRepetitions));
                // The collection encodes its own bindings, which go last at index 3.
                gbp.AsnObjects.Add(pdu.Variables.Encode());
                return gbp;
            }
            else if (type == typeof(GetNextPdu))
            {
                GetNextPdu pdu = (GetNextPdu)this;
                SnmpAsnGetNextPDU gnp = new SnmpAsnGetNextPDU();
                gnp.AsnObjects.Add(new AsnInteger(pdu.RequestID));
                // On a freshly built request, ErrorStatus and ErrorIndex are still their defaults
                // (enum value 0 and 0) unless set.
                gnp.AsnObjects.Add(new AsnInteger((int)pdu.ErrorStatus));
                gnp.AsnObjects.Add(new AsnInteger(pdu.ErrorIndex));
                gnp.AsnObjects.Add(pdu.Variables.Encode());
                return gnp;
            }
            else if (type == typeof(GetPdu))
            {
                GetPdu pdu = (GetPdu)this;
                SnmpAsnGetPDU gp = new SnmpAsnGetPDU();
                gp.AsnObjects.Add(new AsnInteger(pdu.RequestID));
                gp.AsnObjects.Add(new AsnInteger((int)pdu.ErrorStatus));
                gp.AsnObjects.Add(new AsnInteger(pdu.ErrorIndex));
                gp.AsnObjects.Add(pdu.Variables.Encode());
                return gp;
            }
            else if (type == typeof(InformPdu))
            {
                InformPdu pdu = (InformPdu)this;
                SnmpAsnInformPDU ip = new SnmpAsnInformPDU();
                ip.AsnObjects.Add(new AsnInteger(pdu.RequestID));
                ip.AsnObjects.Add(new AsnInteger((int)pdu.ErrorStatus));
                ip.AsnObjects.Add(new AsnInteger(pdu.ErrorIndex));
                ip.AsnObjects.Add(pdu.Variables.Encode());
                return ip;
            }
            else if (type == typeof(ReportPdu))
            {
                ReportPdu pdu = (ReportPdu)this;
                SnmpAsnReportPDU rp = new SnmpAsnReportPDU();
                rp.AsnObjects.Add(new AsnInteger(pdu.RequestID));
                rp.AsnObjects.Add(new AsnInteger((int)pdu.ErrorStatus));
                rp.AsnObjects.Add(new AsnInteger(pdu.ErrorIndex));
                rp.AsnObjects.Add(pdu.Variables.Encode());
                return rp;
            }
            else if (type == typeof(ResponsePdu))
            {
                ResponsePdu pdu = (ResponsePdu)this;
                SnmpAsnResponsePDU rp = new SnmpAsnResponsePDU();
                rp.AsnObjects.Add(new AsnInteger(pdu.RequestID));
                rp.AsnObjects.Add(new AsnInteger((int)pdu.ErrorStatus));
                rp.AsnObjects.Add(new AsnInteger(pdu.ErrorIndex));
                rp.AsnObjects.Add(pdu.Variables.Encode());
                return rp;
            }
            else if (type == typeof(SetPdu))
            {
                SetPdu pdu = (SetPdu)this;
                SnmpAsnSetPDU sp = new SnmpAsnSetPDU();
                sp.AsnObjects.Add(new AsnInteger(pdu.RequestID));
                sp.AsnObjects.Add(new AsnInteger((int)pdu.ErrorStatus));
                sp.AsnObjects.Add(new AsnInteger(pdu.ErrorIndex));
                sp.AsnObjects.Add(pdu.Variables.Encode());
                return sp;
            }
            else if (type == typeof(TrapVersion1Pdu))
            {
                TrapVersion1Pdu pdu = (TrapVersion1Pdu)this;
                SnmpAsnTrapVersion1PDU tp = new SnmpAsnTrapVersion1PDU();
                // No request id is written here; the first element is the enterprise OID.
                tp.AsnObjects.Add(new AsnObjectIdentifier(pdu.Enterprise));
                tp.AsnObjects.Add(new SnmpAsnIPAddress(pdu.AgentAddress));
                // The GenericTrap enum is written as its integer value, the reverse of the cast in
                // Decode.
                tp.AsnObjects.Add(new AsnInteger((int)pdu.GenericTrap));
                tp.AsnObjects.Add(new AsnInteger(pdu.SpecificTrap));
                tp.AsnObjects.Add(new SnmpAsnTimerTicks(pdu.TimeStamp));
                tp.AsnObjects.Add(pdu.Variables.Encode());
                return tp;
            }
            else if (type == typeof(TrapVersion2Pdu))
            {
                TrapVersion2Pdu pdu = (TrapVersion2Pdu)this;
                SnmpAsnTrapVersion2PDU trp = new SnmpAsnTrapVersion2PDU();
                trp.AsnObjects.Add(new AsnInteger(pdu.RequestID));
                trp.AsnObjects.Add(new AsnInteger((int)pdu.ErrorStatus));
                trp.AsnObjects.Add(new AsnInteger(pdu.ErrorIndex));
                trp.AsnObjects.Add(pdu.Variables.Encode());
                // Unlike the other branches this one falls through to the shared return; unknown
                // types return null.
                so = trp;
            }
            return so;
        }

        /// <summary>
        /// Gets the variable bindings list in the PDU. This field defines the operation of the PDU
        /// </summary>
        public SnmpVariableCollection Variables
        {
            // Getter only, so the collection can be filled or read but not swapped for another
            // instance.
            get { return this._variablebinding; }
        }
    }
}
