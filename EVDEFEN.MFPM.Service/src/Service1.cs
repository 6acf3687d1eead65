using System.Diagnostics;
using System.ServiceProcess;

namespace EVDEFEN.MFPM.Service
{
    public partial class Service1 : ServiceBase
    {
        private Process _service;

        public Service1()
        {
            InitializeComponent();

            _service = new Process();
        }

        /// <summary>
        /// All startup work runs inside OnStart, so a slow migration or printer load delays the
        /// service reaching the running state.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            _service.Start();
        }

        protected override void OnStop()
        {
            _service.Stop();
        }
    }
}
