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
        /// The getter ignores the stored value and returns a new random number from 1 to 999999998
        /// on every read.
        /// </summary>
        public int RequestID
        {
            get 
            {
                // A new Random seeded from the clock is created per read, so reads close together
                // can repeat a value.
                Random rd = new Random();
                return rd.Next(1, 999999999);
            }
            set { this._requestid = value; }
        }
        #endregion
    }
}
