namespace EVDEFEN.MFPM.Billing.Ricoh.Session
{
    /// <summary>
    /// The web sessions kept open on one Ricoh printer: one for the copy and scan job list, one
    /// for received faxes and one for sent faxes, each with its own login.
    /// </summary>
    public class PrinterSession
    {
        public SessionInfo Copy { get; } = new SessionInfo();
        public SessionInfo FaxRecv { get; } = new SessionInfo();
        public SessionInfo FaxSent { get; } = new SessionInfo();

        /// <summary>
        /// The cookies of one login (risessionid, wimsesid) and whether it is still valid.
        /// </summary>
        public class SessionInfo
        {
            public string RiseSessionID { get; set; } = string.Empty;
            public string WinSessionID { get; set; } = string.Empty;
            public bool IsAuthenticated { get; set; }
        }
    }
}
