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
        /// Every read gives a fresh random id, never the value assigned by the setter or by Decode.
        /// </summary>
        public int RequestID
        {
            get 
            {
                // Random is created per call, so ids read within the same clock tick may be equal.
                Random rd = new Random();
                return rd.Next(1, 999999999);
            }
            set { this._requestid = value; }
        }
        #endregion
    }
}
