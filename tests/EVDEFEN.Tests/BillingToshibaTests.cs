using System.IO;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.Service.Business;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// Toshiba billing reads the printer's counters through Device.GetDevice (EVDEFEN/src), from the
    /// Toshiba stand-in printer on 127.0.0.20.
    /// The printer web stand-in clears its log on CLEAR=Print, so run it once per stubs/start.
    /// </summary>
    public partial class BillingTests
    {
        [Fact]
        public void Toshiba_PrintLogCsvIsDownloadedBilledAndClearedOnThePrinter()
        {
            Sandbox.Use();
            Settings_MFPM.Instance.Printer_Toshiba.CollectCSVLogin = "admin";
            Settings_MFPM.Instance.Printer_Toshiba.CollectCSVPassword = "123456";
            Printer printer = Registered(Enum_Manufacturers.Toshiba, "127.0.0.20", "TSB5005AC01", "e-STUDIO5005AC");
            // Stopped before it runs, it collects nothing.
            Process_CollectToshibaJobs stopped = new Process_CollectToshibaJobs(NewTrace(), printer);
            stopped.Dispose();
            stopped.Process();
            Assert.Empty(Jobs(printer.SerialNumber));

            new Process_CollectToshibaJobs(NewTrace(), printer).Process();
            Assert.Equal(new[] {
                Job("gabriel", Enum_JobTypes.Print, 3, 0, "2026-12-09T10:05:00"),
                Job("helena", Enum_JobTypes.Copy, 2, 0, "2026-12-09T09:30:00"),
                Job("gabriel", Enum_JobTypes.Print, 5, 0, "2026-12-09T08:20:00") }, Jobs(printer.SerialNumber));

            new Process_CollectToshibaJobs(NewTrace(), printer).Process();
            Assert.Single(KbfFiles());
            // The second export holds only the header; it is deleted like a billed one.
            Assert.Empty(Directory.GetFiles(Path.Combine(Settings_MFPM.Instance.Printer_Toshiba.WorkFolder, printer.SerialNumber), "*.csv"));
        }
    }
}
