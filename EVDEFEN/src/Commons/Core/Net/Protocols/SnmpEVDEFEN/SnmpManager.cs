using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    /// <summary>
    /// Gerenciador para operações SNMP de baixo nível, tem operações principais SET e GET com os agents.
    /// Usa o protocolo versão 1 (versão 2c no GetBulk). Exceções provenientes com SNMP devem ser interceptados 
    /// através de blocos try/catch.
    /// </summary>
    public class SnmpManager
    {
        private Agent _agent;
        public Agent Agent
        {
            get { return _agent; }
            set { _agent = value; }
        }

        public SnmpManager(Agent agent)
        {
            _agent = agent;
        }

        /// <summary>
        /// Retorna resposta de um único OID num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto {valor no padrão x.x.x.x}.</param>
        /// <returns>Objeto com a resposta.</returns>
        public object GetResponse(string oid)
        {
            return GetResponse(oid, _agent);
        }

        /// <summary>
        /// Retorna resposta de um único OID num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto {valor no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <returns>Object with the response.</returns>
        public static object GetResponse(string oid, string agentAdress)
        {
            return GetResponse(oid, new Agent(agentAdress, "public"));
        }

        /// <summary>
        /// Retorna resposta de um único OID num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto {valor no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <param name="community">Comunidade.</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object GetResponse(string oid, string agentAdress, string community)
        {
            return GetResponse(oid, new Agent(agentAdress, community));
        }

        /// <summary>
        /// Retorna resposta de um único OID num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto {valor no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <param name="community">Comunidade.</param>
        /// <param name="port">Porta UDP de acesso.</param>
        /// <param name="retries">Numero de tentativas de comunicação caso o agent não tenha resposta.</param>
        /// <param name="timeOut">Tempo de espera pela a resposta (milisegundos).</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object GetResponse(string oid, string agentAdress, string community, int port, int retries, int timeOut)
        {
            return GetResponse(oid, new Agent(agentAdress, community, timeOut, retries, port));
        }

        /// <summary>
        /// Retorna resposta de um único OID num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto {valor no padrão x.x.x.x}.</param>
        /// <param name="agent">Agent de destino.</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object GetResponse(string oid, Agent agent)
        {
            // The message is a sequence of version, community string and PDU, in that order, and
            // the agent reads the fields by position, so they must be added in this order.
            AsnSequence m = new AsnSequence();
            // Zero is the version field of the message, which marks it as SNMP version 1.
            m.AsnObjects.Add(new AsnInteger(0));
            m.AsnObjects.Add(new AsnOctetString(agent.Community));

            PDUBase pdu = new GetPdu();
            // The OID goes through PreparateOID, so a leading dot is dropped before encoding.
            SnmpVariable variable = new SnmpVariable(PreparateOID(oid));
            pdu.Variables.Add(variable);

            m.AsnObjects.Add(pdu.Encode());
            // The message is encoded once, before the loop, so every attempt resends the same
            // bytes.
            byte[] message = m.Encode();

            byte[] resp = null;
            int retry = 0;
            // Each failed send or receive is caught and the loop tries again; the exception from
            // the last counted attempt is rethrown to the caller.
            while (retry <= agent.Retries)
            {
                try
                {
                    resp = SendPacket(message, agent);
                }
                catch (Exception exc)
                {
                    if (retry >= agent.Retries - 1)
                        throw exc;
                    retry++;
                    continue;
                }
                // Leaves the loop after the first attempt that returns a reply.
                break;
            }

            // The reply is decoded as SNMP version 1, the same version the request was sent with.
            ByteBuffer buffer = new ByteBuffer(resp, true);
            SnmpVersion1 resposta = new SnmpVersion1();
            resposta.Decode(buffer);

            // Only the value of the first variable binding is returned, because the request
            // carried a single OID.
            return ((SnmpVariable)resposta.PDU.Variables[0]).Value;
        }

        /// <summary>
        /// Retorna a próxima resposta de um único OID num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto {valor no padrão x.x.x.x}.</param>
        /// <returns>Objeto com a resposta.</returns>
        public object GetNextResponse(ref string oid)
        {
            // The OID is passed by reference, so the OID the agent returned replaces the caller's
            // value and can be passed back in to walk the tree.
            return GetNextResponse(ref oid, _agent);
        }

        /// <summary>
        /// Retorna a próxima resposta de um único OID num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto {valor no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object GetNextResponse(ref string oid, string agentAdress)
        {
            // Uses the community "public" when the caller gives none.
            return GetNextResponse(ref oid, new Agent(agentAdress, "public"));
        }

        /// <summary>
        /// Retorna a próxima resposta de um único OID num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto {valor no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <param name="community">Comunidade.</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object GetNextResponse(ref string oid, string agentAdress, string community)
        {
            return GetNextResponse(ref oid, new Agent(agentAdress, community));
        }

        /// <summary>
        /// Retorna a próxima resposta de um único OID num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto {valor no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <param name="community">Comunidade.</param>
        /// <param name="port">Porta UDP de acesso.</param>
        /// <param name="retries">Numero de tentativas de comunicação caso o agent não tenha resposta.</param>
        /// <param name="timeOut">Tempo de espera pela a resposta (milisegundos).</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object GetNextResponse(ref string oid, string agentAdress, string community, int port, int retries, int timeOut)
        {
            return GetNextResponse(ref oid, new Agent(agentAdress, community, timeOut, retries, port));
        }

        /// <summary>
        /// Retorna a próxima resposta de um único OID num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto {valor no padrão x.x.x.x}.</param>
        /// <param name="agent">Agent de destino.</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object GetNextResponse(ref string oid, Agent agent)
        {
            // The message layout is the same as in GetResponse; only the PDU type differs.
            AsnSequence m = new AsnSequence();
            m.AsnObjects.Add(new AsnInteger(0));
            m.AsnObjects.Add(new AsnOctetString(agent.Community));
            PDUBase pdu = new GetNextPdu();
            SnmpVariable variable = new SnmpVariable(PreparateOID(oid));
            pdu.Variables.Add(variable);
            m.AsnObjects.Add(pdu.Encode());
            byte[] message = m.Encode();

            byte[] resp = null;
            int retry = 0;
            // The retry rules are the same as in GetResponse.
            while (retry <= agent.Retries)
            {
                try
                {
                    resp = SendPacket(message, agent);
                }
                catch (Exception exc)
                {
                    if (retry >= agent.Retries - 1)
                        throw exc;
                    retry++;
                    continue;
                }
                break;
            }

            ByteBuffer buffer = new ByteBuffer(resp, true);
            SnmpVersion1 response = new SnmpVersion1();
            response.Decode(buffer);
            // A get-next reply names the OID that follows the one asked for. It is written back
            // through the ref parameter before the value is returned, so the caller learns which
            // object the value belongs to.
            oid = ((SnmpVariable)response.PDU.Variables[0]).ObjectIdentifier;

            return ((SnmpVariable)response.PDU.Variables[0]).Value;
        }

        /// <summary>
        /// Gets the response bulk.
        /// </summary>
        /// <param name="oidsArray">The oids array.</param>
        /// <returns>List of SNMPVariables with the response.</returns>
        public List<SnmpVariable> GetBulkResponse(string[] oidsArray)
        {
            // The defaults are one repetition and no non-repeaters.
            return GetBulkResponse(oidsArray, 1, 0, _agent);
        }

        /// <summary>
        /// Gets the response bulk.
        /// </summary>
        /// <param name="oidsArray">The oids array.</param>
        /// <returns>List of SNMPVariables with the response.</returns>
        public List<SnmpVariable> GetBulkResponse(string[] oidsArray, int maxRepetitions, int nonRepeaters, string agentAdress)
        {
            // This overload sends to the given address, with the community of this instance's agent.
            return GetBulkResponse(oidsArray, maxRepetitions, nonRepeaters, new Agent(agentAdress, _agent.Community));
        }

        /// <summary>
        /// Retorna resposta de vários OIDs num agent SNMP.
        /// </summary>
        /// <param name="oidsArray">Matriz de identificadores de objeto {valores no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <returns>Lista New List de SNMPVariables com a resposta.</returns>
        public static List<SnmpVariable> GetBulkResponse(string[] oidsArray, string agentAdress)
        {
            // Uses the community "public" with one repetition and no non-repeaters.
            return GetBulkResponse(oidsArray, 1, 0, new Agent(agentAdress, "public"));
        }

        /// <summary>
        /// Retorna resposta de vários OIDs num agent SNMP.
        /// </summary>
        /// <param name="oidsArray">Matriz de identificadores de objeto {valores no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <param name="snmpCommunity">Comunidade.</param>
        /// <returns>Lista New List de SNMPVariables com a resposta.</returns>
        public static List<SnmpVariable> GetBulkResponse(string[] oidsArray, int maxRepetitions, int nonRepeaters, string agentAdress, string snmpCommunity)
        {
            return GetBulkResponse(oidsArray, maxRepetitions, nonRepeaters, new Agent(agentAdress, snmpCommunity));
        }

        /// <summary>
        /// Retorna resposta de vários OIDs num agent SNMP.
        /// </summary>
        /// <param name="oidsArray">Matriz de identificadores de objeto {valores no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <param name="community">Comunidade.</param>
        /// <returns>Lista New List de SNMPVariables com a resposta.</returns>
        public static List<SnmpVariable> GetBulkResponse(string[] oidsArray, string agentAdress, string community)
        {
            return GetBulkResponse(oidsArray, 1, 0, new Agent(agentAdress, community));
        }

        public static List<SnmpVariable> GetBulkResponse(string[] oidsArray, int maxRepetitions, int nonRepeaters, string agentAdress, string community, int port, int retries, int timeOut)
        {
            return GetBulkResponse(oidsArray, maxRepetitions, nonRepeaters, new Agent(agentAdress, community, timeOut, retries, port));
        }

        /// <summary>
        /// Retorna resposta de vários OIDs num agent SNMP.
        /// </summary>
        /// <param name="oidsArray">Matriz de identificadores de objeto {valores no padrão x.x.x.x}.</param>
        /// <param name="agent">Agent.</param>
        /// <returns>Lista New List de SNMPVariables com a resposta.</returns>
        public static List<SnmpVariable> GetBulkResponse(string[] oidsArray, int maxRepetitions, int nonRepeaters, Agent agent)
        {
            // The version field is one (version 2c), the first version with a bulk operation.
            AsnSequence m = new AsnSequence();
            m.AsnObjects.Add(new AsnInteger(1));
            m.AsnObjects.Add(new AsnOctetString(agent.Community));

            // The repetition settings are set on the bulk PDU before encoding, so they become part
            // of the message bytes.
            PDUBase pdu = new GetBulkPdu();
            ((GetBulkPdu)pdu).MaxRepetitions = maxRepetitions;
            ((GetBulkPdu)pdu).NonRepeaters = nonRepeaters;

            // Every OID in the array becomes one variable binding, in the array's order.
            foreach (string oid in oidsArray)
            {
                SnmpVariable variable = new SnmpVariable(PreparateOID(oid));
                pdu.Variables.Add(variable);
            }

            m.AsnObjects.Add(pdu.Encode());
            byte[] message = m.Encode();

            byte[] resp = null;
            int retry = 0;
            // The retry rules are the same as in GetResponse.
            while (retry <= agent.Retries)
            {
                try
                {
                    resp = SendPacket(message, agent);
                }
                catch (Exception exc)
                {
                    if (retry >= agent.Retries - 1)
                        throw exc;
                    retry++;
                    continue;
                }
                break;
            }

            ByteBuffer buffer = new ByteBuffer(resp, true);
            // The reply is a version 2c message, which SnmpVersion1 refuses, so its response PDU
            // (version, community, PDU) is decoded here.
            SnmpAsnApplication asn = new SnmpAsnApplication();
            asn.Decode(buffer);
            PDUBase response = new ResponsePdu();
            response.Decode(((AsnSequence)asn.AsnObjects[0]).AsnObjects[2]);

            // The bindings are copied into a new List, so the caller gets a typed list that is
            // separate from the decoded message.
            List<SnmpVariable> variables = new List<SnmpVariable>();
            foreach (SnmpVariable variable in response.Variables)
                variables.Add(variable);

            return variables;
        }

        /// <summary>
        /// Retorna resposta de vários OIDs num agent SNMP.
        /// </summary>
        /// <param name="oidsArray">Matriz de identificadores de objeto {valores no padrão x.x.x.x}.</param>
        /// <returns>Lista New List de SNMPVariables com a resposta.</returns>
        public List<SnmpVariable> GetResponseArray(string[] oidsArray)
        {
            return GetResponseArray(oidsArray, _agent);
        }

        /// <summary>
        /// Retorna resposta de vários OIDs num agent SNMP.
        /// </summary>
        /// <param name="oidsArray">Matriz de identificadores de objeto {valores no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <returns>Lista New List de SNMPVariables com a resposta.</returns>
        public static List<SnmpVariable> GetResponseArray(string[] oidsArray, string agentAdress)
        {
            return GetResponseArray(oidsArray, new Agent(agentAdress, "public"));
        }

        /// <summary>
        /// Retorna resposta de vários OIDs num agent SNMP.
        /// </summary>
        /// <param name="oidsArray">Matriz de identificadores de objeto {valores no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <param name="community">Comunidade.</param>
        /// <returns>Lista New List de SNMPVariables com a resposta.</returns>
        public static List<SnmpVariable> GetResponseArray(string[] oidsArray, string agentAdress, string community)
        {
            return GetResponseArray(oidsArray, new Agent(agentAdress, community));
        }

        /// <summary>
        /// Retorna resposta de vários OIDs num agent SNMP.
        /// </summary>
        /// <param name="oidsArray">Matriz de identificadores de objeto {valores no padrão x.x.x.x}.</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <param name="community">Comunidade.</param>
        /// <param name="port">Porta UDP de acesso.</param>
        /// <param name="retries">Numero de tentativas de comunicação caso o agent não tenha resposta.</param>
        /// <param name="timeOut">Tempo de espera pela a resposta (milisegundos).</param>
        /// <returns>Lista New List de SNMPVariables com a resposta.</returns>
        public static List<SnmpVariable> GetResponseArray(string[] oidsArray, string agentAdress, string community, int port, int retries, int timeOut)
        {
            return GetResponseArray(oidsArray, new Agent(agentAdress, community, timeOut, retries, port));
        }

        /// <summary>
        /// Retorna resposta de vários OIDs num agent SNMP.
        /// </summary>
        /// <param name="oidsArray">Matriz de identificadores de objeto {valores no padrão x.x.x.x}.</param>
        /// <param name="agent">Agent de destino.</param>
        /// <returns>Lista New List de SNMPVariables com a resposta.</returns>
        public static List<SnmpVariable> GetResponseArray(string[] oidsArray, Agent agent)
        {
            // A single get PDU carries every OID at once, so all values come back in one reply.
            AsnSequence m = new AsnSequence();
            m.AsnObjects.Add(new AsnInteger(0));
            m.AsnObjects.Add(new AsnOctetString(agent.Community));
            PDUBase pdu = new GetPdu();
            // The order of the array sets the order of the bindings in the request.
            foreach (string oid in oidsArray)
            {
                SnmpVariable variable = new SnmpVariable(PreparateOID(oid));
                pdu.Variables.Add(variable);
            }
            m.AsnObjects.Add(pdu.Encode());
            byte[] message = m.Encode();

            byte[] resp = null;
            int retry = 0;
            // The retry rules are the same as in GetResponse.
            while (retry <= agent.Retries)
            {
                try
                {
                    resp = SendPacket(message, agent);
                }
                catch (Exception exc)
                {
                    if (retry >= agent.Retries - 1)
                        throw exc;
                    retry++;
                    continue;
                }
                break;
            }

            ByteBuffer buffer = new ByteBuffer(resp, true);
            SnmpVersion1 response = new SnmpVersion1();
            response.Decode(buffer);

            // The decoded bindings are copied in the order the agent returned them.
            List<SnmpVariable> variables = new List<SnmpVariable>();
            foreach (SnmpVariable variable in response.PDU.Variables)
                variables.Add(variable);

            return variables;
        }

        /// <summary>
        /// Define um identificador de objeto num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto (valor no padrão x.x.x.x).</param>
        /// <returns>Objeto com a resposta.</returns>
        public object SetResponse(string oid, object val, SnmpVariableType type)
        {
            return SetResponse(oid, val, type, _agent);
        }

        /// <summary>
        /// Define um identificador de objeto num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto (valor no padrão x.x.x.x).</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object SetResponse(string oid, object val, SnmpVariableType type, string agentAdress)
        {
            return SetResponse(oid, val, type, new Agent(agentAdress, "public"));
        }

        /// <summary>
        /// Define um identificador de objeto num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto (valor no padrão x.x.x.x).</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <param name="community">Comunidade.</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object SetResponse(string oid, object val, SnmpVariableType type, string agentAdress, string community)
        {
            return SetResponse(oid, val, type, new Agent(agentAdress, community));
        }

        /// <summary>
        /// Define um identificador de objeto num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto (valor no padrão x.x.x.x).</param>
        /// <param name="agentAdress">Endereço de IP do agent.</param>
        /// <param name="community">Comunidade.</param>
        /// <param name="port">Porta UDP de acesso.</param>
        /// <param name="retries">Numero de tentativas de comunicação caso o agent não tenha resposta.</param>
        /// <param name="timeOut">Tempo de espera pela a resposta (milisegundos).</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object SetResponse(string oid, object val, SnmpVariableType type, string agentAdress, string community, int port, int retries, int timeOut)
        {
            return SetResponse(oid, val, type, new Agent(agentAdress, community, timeOut, retries, port));
        }

        /// <summary>
        /// Define um identificador de objeto num agent SNMP.
        /// </summary>
        /// <param name="oid">Identificador de objeto (valor no padrão x.x.x.x).</param>
        /// <param name="agent">Agent de destino.</param>
        /// <returns>Objeto com a resposta.</returns>
        public static object SetResponse(string oid, object val, SnmpVariableType type, Agent agent)
        {
            // The message layout is the same as in GetResponse; the PDU is a set request.
            AsnSequence m = new AsnSequence();
            m.AsnObjects.Add(new AsnInteger(0));
            m.AsnObjects.Add(new AsnOctetString(agent.Community));

            PDUBase pdu = new SetPdu();
            // The variable carries the value and its SNMP type, so it is encoded with that type.
            SnmpVariable variable = new SnmpVariable(PreparateOID(oid), val, type);
            pdu.Variables.Add(variable);

            m.AsnObjects.Add(pdu.Encode());
            byte[] message = m.Encode();

            byte[] resp = null;
            int retry = 0;
            // A set request is also resent on failure, with the same retry rules as in
            // GetResponse.
            while (retry <= agent.Retries)
            {
                try
                {
                    resp = SendPacket(message, agent);
                }
                catch (Exception exc)
                {
                    if (retry >= agent.Retries - 1)
                        throw exc;
                    retry++;
                    continue;
                }
                break;
            }

            ByteBuffer buffer = new ByteBuffer(resp, true);
            SnmpVersion1 response = new SnmpVersion1();
            response.Decode(buffer);

            // The value returned is the one the agent reports back in the reply, not the value
            // that was sent.
            return ((SnmpVariable)response.PDU.Variables[0]).Value;
        }

        /// <summary>
        /// Sends the packet.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="agent">The agent.</param>
        /// <returns>Byte array with SNMP response.</returns>
        private static byte[] SendPacket(byte[] packet, Agent agent)
        {
            // Each call opens a new UDP socket on any local address and a port chosen by the
            // system.
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
            socket.Bind(new IPEndPoint(IPAddress.Any, 0));
            // Connected, so an agent-less host's "port unreachable" ends the receive at once on
            // Linux too (Windows reports it on unconnected sockets as well).
            socket.Connect(agent.AgentAddress);

            // A time-out of zero or less would mean no limit on receive, so 300 milliseconds is
            // used instead.
            if (agent.TimeOut > 0)
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, agent.TimeOut);
            else
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 300);            

            //[#23242] Tratamento de exception ao receber/enviar/bind do socket SNMP
            try
            {
                socket.SendTo(packet, agent.AgentAddress);
            }
            catch (Exception ex)
            {
                // A failed send is wrapped in a new exception that names the host, which ends up
                // in the retry loop of the caller.
                throw new Exception("Erro o enviar pacote SNMP para o host: " + agent.AgentAddress.ToString() + ". Exception: " + ex.Message);
            }

            // Replies come only from the agent, to which the socket is connected.
            EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            // Each reply is received into an 8192-byte buffer.
            byte[] data = new byte[8192];
            int recv = 0;

            try
            {
                // ReceiveFrom blocks until a datagram arrives or the receive time-out ends, and
                // the time-out raises a SocketException.
                recv = socket.ReceiveFrom(data, ref ep);
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao receber pacote SNMP do host: " + agent.AgentAddress.ToString() + ". Exception: " + ex.Message);
            }

            // Only the bytes actually received are copied out, so the decoder never sees the
            // unused end of the buffer.
            byte[] result = new byte[recv];
            Array.Copy(data, 0, result, 0, recv);
            return result;
            }
        }

        /// <summary>
        /// Remove o ponto inicial do OID, pois funciona somente o formato 'x.x.x.x'.
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        private static string PreparateOID(string oid)
        {
            if (oid.IndexOf(".") == 0)
                return oid.Substring(1);
            else
                return oid;
        }
    }
}
