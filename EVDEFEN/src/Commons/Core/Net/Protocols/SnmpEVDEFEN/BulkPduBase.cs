using System;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    public abstract class BulkPduBase : PDUBase
    {
        protected BulkPduBase()
            : base()
        {
            // Random is created per instance, so PDUs created within the same clock tick may get equal ids.
            Random rd = new Random();
            this._requestid = rd.Next(1, 999999999);
        }

        #region private members
        private int _maxrepetitions;
        private int _nonrepeaters;
        private int _requestid;
        #endregion

        #region public properties
        public int MaxRepetitions
        {
            get { return this._maxrepetitions; }
            set { this._maxrepetitions = value; }
        }

        public int NonRepeaters
        {
            get { return this._nonrepeaters; }
            set { this._nonrepeaters = value; }
        }

        /// <summary>
        /// Starts as a random id chosen at construction; returns the value assigned by the setter or by Decode.
        /// </summary>
        public int RequestID
        {
            get 
            {
                return this._requestid;
            }
            set { this._requestid = value; }
        }
        #endregion
    }
}
