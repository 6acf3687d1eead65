using System.Linq;
using System.Xml.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;
using EVDEFEN.MFPM.Billing.Ricoh;
using EVDEFEN.MFPM.PrintersControl.Printers;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// Ricoh print jobs over SNMP: the job table of the Ricoh stand-in printer (127.0.0.15) holds
    /// jobs 1 and 2 completed and job 3, whose state the test sets (the stand-in keeps what it is
    /// sent), as a printer finishing a job between two passes.
    /// </summary>
    public partial class BillingTests
    {
        [Fact]
        public void Ricoh_PrintJobCompletedAfterTheFirstPassIsBilledOnce()
        {
            Sandbox.Use();
            Printer printer = Registered(Enum_Manufacturers.Ricoh, "127.0.0.15", "E174M300123", "MP C4503");
            const string job3State = "1.3.6.1.4.1.2699.1.1.1.3.1.1.2.1.3";
            SnmpManager.SetResponse(job3State, 5, SnmpVariableType.Integer, printer.IpAddress, printer.Community);
            SNMPMonitor monitor = new SNMPMonitor(NewTrace(), printer);
            monitor.ThreadMonitor();
            Assert.Empty(KbfFiles());

            SnmpManager.SetResponse(job3State, 9, SnmpVariableType.Integer, printer.IpAddress, printer.Community);
            monitor.ThreadMonitor();
            Assert.StartsWith("carla Print 4/0 ", Assert.Single(Jobs(printer.SerialNumber)));
            Assert.Equal("Relatorio.docx", (string)XDocument.Load(KbfFiles().Single()).Descendants("Title").Single());

            monitor.ThreadMonitor();
            Assert.Single(KbfFiles());
        }
    }
}
