/*
 * Limits how many callers may run a piece of work at once for one named pool, using a named system
 * semaphore whose count equals the pool maximum. PoolInit must run first: it drops the handle to
 * the previous semaphore and creates a new one with a fresh name. Callers then pair WaitOne, which
 * blocks until a slot is free, with Release, which gives the slot back. Beside the semaphore, four
 * counters track the waiting, running and free slots for reporting. Each counter is read and
 * written under a lock on the tag string, and each step can be logged to a trace file.
 */
using System;
using System.Threading;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.Commons.PoolControl
{
    public class Pool_Collect
    {
        /// <summary>
        /// Created by PoolInit and null until then, so calling WaitOne, Release or Close before
        /// PoolInit ends in an exception that is only logged.
        /// </summary>
        internal Semaphore PoolProcess;

        /// <summary>
        /// Name of the semaphore made by the latest PoolInit; the next PoolInit opens it by this
        /// name to close that earlier handle.
        /// </summary>
        internal string _LastPoolName = null;

        internal int _Num_Free = 0;
        internal int _Num_Max = 0;
        internal int _Num_Wait = 0;
        internal int _Num_Running = 0;
        internal Trace _Trace = null;
        internal string _TraceName;
        /// <summary>
        /// Also serves as the lock object for the counters and for creating the trace.
        /// </summary>
        internal string _Tag;

        public int Num_Running
        {
            get
            {
                lock (_Tag)
                {
                    return _Num_Running;
                }
            }
            internal set
            {
                lock (_Tag)
                {
                    _Num_Running = value;
                }
            }
        }
        public int Num_Free
        {
            get
            {
                lock (_Tag)
                {
                    return _Num_Free;
                }
            }
            internal set
            {
                lock (_Tag)
                {
                    _Num_Free = value;
                }
            }
        }
        public int Num_Max
        {
            get
            {
                lock (_Tag)
                {
                    return _Num_Max;
                }
            }
            internal set
            {
                lock (_Tag)
                {
                    _Num_Max = value;
                }
            }
        }
        public int Num_Wait
        {
            get
            {
                lock (_Tag)
                {
                    return _Num_Wait;
                }
            }
            internal set
            {
                lock (_Tag)
                {
                    _Num_Wait = value;
                }
            }
        }

        /// <summary>
        /// A maximum below 10 is raised to 10, so 4 gives 10 slots while 25 stays 25.
        /// </summary>
        public Pool_Collect(String tag, String traceName, Int32 maxCurrentProcess)
        {
            _Tag = tag;
            _Num_Max = maxCurrentProcess;
            _TraceName = traceName;
            if (_Num_Max < 10)
            {
                _Num_Max = 10;
            }
        }

        /// <summary>
        /// Writes only when tracing is enabled in settings. The trace is fetched on first use, with
        /// a second null check inside the lock so that two threads racing here don't both fetch it.
        /// </summary>
        private void WriteTrace(String line)
        {
            if (Settings_MFPM.Instance.Pool_TraceEnabled)
            {
                if (_Trace == null)
                {
                    lock (_Tag)
                    {
                        if (_Trace == null)
                        {
                            _Trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, _TraceName);
                        }
                    }
                }
                _Trace.Write(line);
            }
        }

        public void PoolInit()
        {
            try
            {
                WriteTrace("Iniciando");
                // Without an earlier name there is no previous semaphore to close.
                if ((_LastPoolName != null) && (_LastPoolName != String.Empty))
                {
                    WriteTrace("Pool.LastPoolName != null");
                    // OpenExisting looks the semaphore up by name; if it can't be opened, the
                    // exception is caught below.
                    PoolProcess = Semaphore.OpenExisting(_LastPoolName);
                    if (PoolProcess != null)
                    {
                        WriteTrace("Pool.PoolProcess != null");
                        PoolProcess.Close();
                        PoolProcess.Dispose();
                        PoolProcess = null;
                    }
                    else
                    {
                        WriteTrace("Pool.PoolProcess == null");
                    }
                }
                else
                {
                    WriteTrace("Pool.LastPoolName == null");
                }
            }
            catch (Exception ex)
            {
                // A failure while closing the old handle is only logged, and a new semaphore is
                // still created below.
                WriteTrace("Erro: " + ex.ToString());
            }

            Thread.Sleep(1);
            // The name is the tag followed by the current tick count, so each call builds a new
            // name.
            _LastPoolName = _Tag + DateTime.Now.Ticks.ToString();
            // Starts with every slot free, and the counters are reset to match: Free equals Max,
            // with nothing waiting or running.
            PoolProcess = new Semaphore(Num_Max, Num_Max, _LastPoolName);
            Num_Wait = 0;
            Num_Running = 0;
            Num_Free = Num_Max;
            WriteTrace("Pool.LastPoolName " + _LastPoolName);            
            WriteTrace("Num_Max["+Num_Max.ToString() + "] Num_Wait[" + Num_Wait.ToString() + "] Num_Running[" + Num_Running.ToString() + "] Num_Free[" + Num_Free.ToString() + "]");
        }

        public void Close()
        {
            try
            {
                WriteTrace("Parando...");
                // Closes the handle but keeps the reference and the name, then resets the counters
                // as if all slots were free.
                PoolProcess.Close();
                Num_Wait = 0;
                Num_Running = 0;
                Num_Free = Num_Max;
                WriteTrace("Pool.LastPoolName " + _LastPoolName);
                WriteTrace("Num_Max[" + Num_Max.ToString() + "] Num_Wait[" + Num_Wait.ToString() + "] Num_Running[" + Num_Running.ToString() + "] Num_Free[" + Num_Free.ToString() + "]");
            }
            catch (Exception ex)
            {
                WriteTrace("Erro: " + ex.ToString());
            }
        }

        public void Release(String ip)
        {
            Int32 result = 0;
            try
            {
                WriteTrace("Num_Max[" + Num_Max.ToString() + "] Num_Wait[" + Num_Wait.ToString() + "] Num_Running[" + Num_Running.ToString() + "] Num_Free[" + Num_Free.ToString() + "] Release() - liberando - " + ip);
                // Gives one slot back to the semaphore. If that would exceed the maximum,
                // Semaphore throws SemaphoreFullException, which is logged and leaves the counters
                // unchanged.
                result = PoolProcess.Release();
                Num_Running--;
                Num_Free++;
                WriteTrace("Num_Max[" + Num_Max.ToString() + "] Num_Wait[" + Num_Wait.ToString() + "] Num_Running[" + Num_Running.ToString() + "] Num_Free[" + Num_Free.ToString() + "] Release() - liberado - " + ip);
            }
            catch (Exception ex)
            {
                WriteTrace(ip + "Erro: " + ex.ToString());
            }
        }

        public void WaitOne(String ip)
        {
            try
            {
                // Counted as waiting before blocking, so the trace and readers can see callers
                // queued behind a full pool.
                Num_Wait++;
                Boolean result;
                WriteTrace("Num_Max[" + Num_Max.ToString() + "] Num_Wait[" + Num_Wait.ToString() + "] Num_Running[" + Num_Running.ToString() + "] Num_Free[" + Num_Free.ToString() + "] WaitOne() - aguardando - " + ip);
                // Blocks with no timeout until a slot is free.
                result = PoolProcess.WaitOne();
                // For example, with a maximum of 10 and all 10 running, a new caller shows Wait 1.
                // After a Release, Free is 1, and once the caller gets the slot, Wait is 0, Free
                // is 0 and Running is 10 again.
                Num_Wait--;
                Num_Free--;
                Num_Running++;
                WriteTrace("Num_Max[" + Num_Max.ToString() + "] Num_Wait[" + Num_Wait.ToString() + "] Num_Running[" + Num_Running.ToString() + "] Num_Free[" + Num_Free.ToString() + "] WaitOne() - liberado - " + ip);
            }
            catch (Exception ex)
            {
                WriteTrace(ip + "Erro: " + ex.ToString());
            }
        }
    }
}
