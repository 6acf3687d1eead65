namespace EVDEFEN.Commons.Core.ProcessControl.Processes
{
    /// <summary>
    /// A method handed to a worker to be called back, such as the stop of every worker after an
    /// update is started.
    /// </summary>
    public delegate void DelegatedMethod();
}
