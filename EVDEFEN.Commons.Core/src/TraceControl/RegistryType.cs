namespace EVDEFEN.Commons.Core.TraceControl
{
    /// <summary>
    /// Kind of entry TraceManager.WriteEventViwer writes to the Windows event log.
    /// </summary>
    public enum RegistryType
    {
        Error,
        FailureAudit,
        Information,
        SuccessAudit,
        Warning
    }
}
