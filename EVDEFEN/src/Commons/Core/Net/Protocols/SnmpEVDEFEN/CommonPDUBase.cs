using System;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Encoding.Asn;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN.Snmp.Asn;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN
{
    public abstract class CommonPDUBase : PDUBase
    {
        protected CommonPDUBase()
            : base()
        {
            // Random is created per instance, so PDUs created within the same clock tick may get equal ids.
            Random rd = new Random();
            this._requestid = rd.Next(1, 999999999);
        }

        #region private members
        private int _requestid;
        private SnmpErrorStatus _errorstatus;
        private int _errorindex;
        #endregion

        #region public properties
        public int ErrorIndex
        {
            get { return this._errorindex; }
            set { this._errorindex = value; }
        }

        public SnmpErrorStatus ErrorStatus
        {
            get { return this._errorstatus; }
            set { this._errorstatus = value; }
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
