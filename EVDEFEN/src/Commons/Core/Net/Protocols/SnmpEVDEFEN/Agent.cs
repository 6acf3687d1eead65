using System;
using System.Net;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    /// <summary>
    /// Holds the endpoint and settings used to reach one SNMP agent.
    /// </summary>
    public class Agent
    {
        #region Private Members
        private IPEndPoint _agentAddress;
        private string _community;
        private int _timeOut;
        private int _retries;
        #endregion

        #region Public Members

        public IPEndPoint AgentAddress
        {
            get { return this._agentAddress; }
            set { this._agentAddress = value; }
        }

        public string Community
        {
            get { return this._community; }
            set { this._community = value; }
        }

        public int TimeOut
        {
            get { return this._timeOut; }
            set { this._timeOut = value; }
        }

        public int Retries
        {
            get { return this._retries; }
            set { this._retries = value; }
        }
        #endregion

        #region Public Constructors

        /// <summary>
        /// Create an agent
        /// </summary>
        /// <param name="agentAddress">Ip address of agent</param>
        /// <param name="community">Community</param>
        public Agent(String agentAddress, String community)
        {
            // Defaults when none are given: 2 retries and a 1000 ms timeout.
            this._community = community;
            this._retries = 2;
            this._timeOut = 1000;
            // Port 161 is the standard SNMP agent port; IPAddress.Parse throws on text that is not
            // a literal IP, so host names are not accepted.
            this._agentAddress = new IPEndPoint(IPAddress.Parse(agentAddress), 161);
        }

        /// <summary>
        /// Create an agent
        /// </summary>
        /// <param name="agentAddress">Endpoint of agent</param>
        /// <param name="community">Community</param>
        public Agent(IPEndPoint agentAddress, String community)
        {
            this._community = community;
            this._retries = 2;
            this._timeOut = 1000;
            // The endpoint is stored as given, so its port is whatever the caller set.
            this._agentAddress = agentAddress;
        }

        /// <summary>
        /// Create an agent
        /// </summary>
        /// <param name="agentAddress">Endpoint of agent</param>
        /// <param name="community">Community</param>
        /// <param name="timeOut">Time(ms) to wait for agent response message</param>
        /// <param name="retries">Number of retries to send message to agent</param>
        public Agent(IPEndPoint agentAddress, String community, int timeOut, int retries)
        {
            this._community = community;
            // Values are stored without range checks, so zero or negative values pass through
            // unchanged.
            this._retries = retries;
            this._timeOut = timeOut;
            this._agentAddress = agentAddress;
        }

        /// <summary>
        /// Create an agent
        /// </summary>
        /// <param name="agentAddress">Ip address of agent</param>
        /// <param name="community">Community</param>
        /// <param name="timeOut">Time(ms) to wait for agent response message</param>
        /// <param name="retries">Number of retries to send message to agent</param>
        public Agent(String agentAddress, String community, int timeOut, int retries)
        {
            this._community = community;
            this._retries = retries;
            this._timeOut = timeOut;
            // Same as the endpoint overload, but the address is parsed and fixed to port 161.
            this._agentAddress = new IPEndPoint(IPAddress.Parse(agentAddress), 161);
        }

        /// <summary>
        /// Create an agent
        /// </summary>
        /// <param name="agentAddress">Ip address of agent</param>
        /// <param name="community">Community</param>
        /// <param name="timeOut">Time(ms) to wait for agent response message</param>
        /// <param name="retries">Number of retries to send message to agent</param>
        /// <param name="port">IP port</param>
        public Agent(String agentAddress, String community, int timeOut, int retries, int port)
        {
            this._community = community;
            this._retries = retries;
            this._timeOut = timeOut;
            // The only string overload that lets the caller choose the port.
            this._agentAddress = new IPEndPoint(IPAddress.Parse(agentAddress), port);
        }
        #endregion
    }
}
