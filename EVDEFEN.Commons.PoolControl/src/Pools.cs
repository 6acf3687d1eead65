/*
 * Holds one process-wide set of three Pool_Collect pools, tagged BF, CF and SF and sized from the
 * billing, counter and status maxima in settings, and starts or stops all three together.
 */
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.Commons.PoolControl
{
    public class Pools
    {
        private static object _syncRoot = new object();

        private static Pools _instance = null;

        internal Pool_Collect _Collect_BF = null;
        internal Pool_Collect _Collect_CF = null;
        internal Pool_Collect _Collect_SF = null;

        public Pool_Collect Collect_BF { get { return _Collect_BF; } }
        public Pool_Collect Collect_CF { get { return _Collect_CF; } }
        public Pool_Collect Collect_SF { get { return _Collect_SF; } }

        /// <summary>
        /// Built on first access by checking, taking the lock, then checking again, so only one
        /// instance is created. If building it throws, the exception is swallowed, null is returned
        /// and a later access tries again.
        /// </summary>
        public static Pools Instance
        {
            get
            {
                try
                {
                    if (_instance == null)
                    {
                        lock (_syncRoot)
                        {
                            if (_instance == null)
                            {
                                _instance = new Pools();
                            }
                        }
                    }
                }
                catch
                {
                }

                return _instance;
            }
        }

        /// <summary>
        /// Reading settings happens outside the try, so a failure there reaches Instance. A failure
        /// while building a pool is swallowed and leaves that pool and the later ones null.
        /// </summary>
        internal Pools()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            try
            {
                _Collect_BF = new Pool_Collect("BF", "Pool_Collect_BF", settings.Pool_MaxBillingProcess);
                _Collect_CF = new Pool_Collect("CF", "Pool_Collect_CF", settings.Pool_MaxCounterProcess);
                _Collect_SF = new Pool_Collect("SF", "Pool_Collect_SF", settings.Pool_MaxStatusProcess);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each pool gets a new semaphore in order. If one call throws, the pools after it are
        /// skipped and the error is swallowed.
        /// </summary>
        public void PoolInit()
        {
            {
                try
                {
                    _Collect_BF.PoolInit();
                    _Collect_CF.PoolInit();
                    _Collect_SF.PoolInit();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Closes the pools in the same order, and an exception skips the remaining pools just as
        /// in PoolInit.
        /// </summary>
        public void Close()
        {
            try
            {
                _Collect_BF.Close();
                _Collect_CF.Close();
                _Collect_SF.Close();
            }
            catch
            {
            }
        }
    }
}
