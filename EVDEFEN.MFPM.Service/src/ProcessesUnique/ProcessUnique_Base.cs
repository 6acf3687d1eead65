/*
 * Base for processes whose interval is set by their SetIntervalSeconds override.
 */
namespace EVDEFEN.MFPM.Service.ProcessesUnique
{
    public abstract class ProcessUnique_Base : MFPMProcess
    {
        private int _intervalSeconds;

        public abstract void SetIntervalSeconds();

        public ProcessUnique_Base()
            : base()
        {
            // Runs before subclass constructor bodies, so overrides cannot use fields set there.
            SetIntervalSeconds();
        }

        public int IntervalSeconds
        {
            get { return _intervalSeconds; }
            set { _intervalSeconds = value; }
        }
    }
}
