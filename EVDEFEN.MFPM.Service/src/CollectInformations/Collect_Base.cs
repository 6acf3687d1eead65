/*
 * Abstract MFPMProcess subclass whose parameterless constructor only calls the base constructor.
 */
using EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.Service.CollectInformations
{
    public abstract class Collect_Base : MFPMProcess
    {
        protected Collect_Base()
            : base()
        {
        }
    }

}
