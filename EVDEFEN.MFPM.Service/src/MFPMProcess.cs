using System.Threading;

namespace EVDEFEN.MFPM.Service
{
    /// <summary>
    /// Base for every background worker: Start runs Execute on its own named thread, and Stop only
    /// clears Running, so Execute must poll Running or WaitSeconds to end.
    /// </summary>
    public abstract class MFPMProcess
    {
        private Thread _runThread;
        private bool _running = false;

        public abstract void Execute();

        public Thread RunThread
        {
            get { return _runThread; }
            set { _runThread = value; }
        }
        public bool Running
        {
            get { return _running; }
            set { _running = value; }
        }

        public virtual void Start(string processName)
        {
            try
            {
                _running = true;

                // Swallowed exceptions mean a failed start leaves Running true with no live
                // thread; callers still add the worker to their list.
                _runThread = new Thread(new ThreadStart(Execute));
                _runThread.Name = processName;
                _runThread.Start();
            }
            catch (System.Exception) { }
        }

        public virtual void Stop()
        {
            try
            {
                _running = false;
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Sleeps in one-second steps so a Stop is noticed within about a second instead of after
        /// the whole wait; WaitSeconds(30) returns early once Running goes false.
        /// </summary>
        public void WaitSeconds(int seconds)
        {
            int count = 0;
            while (count < seconds)
            {
                try
                {
                    if (_running)
                        Thread.Sleep(1000);
                    else
                        return;
                }
                catch (System.Exception) { }

                count++;
            }
        }
    }
}
